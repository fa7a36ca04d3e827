/*
 * Integer and string storage by key, where each getter takes the value to return when the key is
 * absent.
 */
namespace WelbeVel.Utility
{
    public interface ILoadSave
    {
        int GetInt(string key, int defaultValue);
        string GetString(string key, string defaultValue);
        void SetInt(string key, int value);
        void SetString(string key, string value);
    }
}
