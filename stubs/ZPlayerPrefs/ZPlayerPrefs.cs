// Stand-in for ZPlayerPrefs (encrypted PlayerPrefs): keys and values XORed with the password, salted, Base64, stored in PlayerPrefs.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
    static byte[] password = { 0 };
    static string salt = "";

    public static void Initialize(string newPassword, string newSalt)
    {
        password = Encoding.UTF8.GetBytes(newPassword);
        salt = newSalt;
    }

    static byte[] Xor(byte[] bytes)
    {
        for (int i = 0; i < bytes.Length; i++)
            bytes[i] ^= password[i % password.Length];
        return bytes;
    }

    static string Encode(string text) => Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(salt + text)));

    static string Decode(string data) => Encoding.UTF8.GetString(Xor(Convert.FromBase64String(data))).Substring(salt.Length);

    public static bool HasKey(string key) => PlayerPrefs.HasKey(Encode(key));

    public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(Encode(key));

    public static void Save() => PlayerPrefs.Save();

    public static void SetString(string key, string value) => PlayerPrefs.SetString(Encode(key), Encode(value));

    public static void SetInt(string key, int value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));

    public static void SetFloat(string key, float value) => SetString(key, value.ToString("R", CultureInfo.InvariantCulture));

    public static string GetString(string key) => HasKey(key) ? Decode(PlayerPrefs.GetString(Encode(key))) : "";

    public static int GetInt(string key) => int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0;

    public static float GetFloat(string key) => float.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0f;
}
