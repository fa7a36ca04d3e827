/*
 * Implements ILoadSave by passing each call straight to Unity's PlayerPrefs, so a missing key
 * gives back the default that was passed in.
 */
using UnityEngine;

namespace WelbeVel.Utility
{
    public class PlayerPrefsLoadSave : ILoadSave
    {
        public int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }
    }
}
