/*
 * Uses ZPlayerPrefs to store float, int and string settings, and falls back to plain PlayerPrefs
 * for keys ZPlayerPrefs does not hold yet. Each getter checks ZPlayerPrefs first. On a miss it
 * reads PlayerPrefs with the given default and copies that value into ZPlayerPrefs, so later reads
 * of that key come only from ZPlayerPrefs. The setters write only to ZPlayerPrefs.
 */
using UnityEngine;

public static class SecurePlayerPrefs
{
    //Float
    public static float GetFloat(string key, float defaultValue = 0f)
    {
        if (ZPlayerPrefs.HasKey(key))
        {
            return ZPlayerPrefs.GetFloat(key);
        }
        else
        {
            // If PlayerPrefs lacks the key too, the default itself is stored in ZPlayerPrefs, so a
            // different default passed on a later call is ignored for this key.
            float unsafeValue = PlayerPrefs.GetFloat(key, defaultValue);
            ZPlayerPrefs.SetFloat(key, unsafeValue);
            return unsafeValue;
        }
    }
    //Int
    public static int GetInt(string key, int defaultValue = 0)
    {
        if (ZPlayerPrefs.HasKey(key))
        {
            return ZPlayerPrefs.GetInt(key);
        }
        else
        {
            int unsafeValue = PlayerPrefs.GetInt(key, defaultValue);
            ZPlayerPrefs.SetInt(key, unsafeValue);
            return unsafeValue;
        }
    }
    //String
    public static string GetString(string key, string defaultValue = "")
    {
        if (ZPlayerPrefs.HasKey(key))
        {
            return ZPlayerPrefs.GetString(key);
        }
        else
        {
            string unsafeValue = PlayerPrefs.GetString(key, defaultValue);
            ZPlayerPrefs.SetString(key, unsafeValue);
            return unsafeValue;
        }
    }

    // ---------------------------------------------------

    public static void SetFloat(string key, float value)
    {
        ZPlayerPrefs.SetFloat(key, value);
    }

    public static void SetInt(string key, int value)
    {
        ZPlayerPrefs.SetInt(key, value);
    }

    public static void SetString(string key, string value)
    {
        ZPlayerPrefs.SetString(key, value);
    }

    public static bool HasKey(string key)
    {
        // Reports true if either store holds the key, which matches the getters' fallback.
        return ZPlayerPrefs.HasKey(key) || PlayerPrefs.HasKey(key);
    }
}
