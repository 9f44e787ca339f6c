// Stand-in for the EncryptedPlayerPrefs plugin: PlayerPrefs values scrambled and checked with the game's keys.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
    public static string[] keys;

    private const string IntType = "i";
    private const string StringType = "s";

    public static bool HasKey(string key)
    {
        return Read(key, IntType) != null || Read(key, StringType) != null;
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        string value = Read(key, IntType);
        return value != null && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        Write(key, IntType, value.ToString(CultureInfo.InvariantCulture));
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return Read(key, StringType) ?? defaultValue;
    }

    public static void SetString(string key, string value)
    {
        Write(key, StringType, value ?? string.Empty);
    }

    private static void Write(string key, string type, string value)
    {
        string secret = KeyFor(key);
        PlayerPrefs.SetString(ValueName(key), Convert.ToBase64String(Mask(Encoding.UTF8.GetBytes(value), secret)));
        PlayerPrefs.SetString(CheckName(key), Check(key, type, value, secret));
    }

    private static string Read(string key, string type)
    {
        string secret = KeyFor(key);
        if (!PlayerPrefs.HasKey(ValueName(key)) || !PlayerPrefs.HasKey(CheckName(key)))
        {
            return null;
        }
        string value;
        try
        {
            value = Encoding.UTF8.GetString(Mask(Convert.FromBase64String(PlayerPrefs.GetString(ValueName(key))), secret));
        }
        catch (FormatException)
        {
            return null;
        }
        return PlayerPrefs.GetString(CheckName(key)) == Check(key, type, value, secret) ? value : null;
    }

    private static string KeyFor(string key)
    {
        if (keys == null || keys.Length == 0 || Array.Exists(keys, string.IsNullOrEmpty))
        {
            throw new InvalidOperationException("EncryptedPlayerPrefs.keys must be set before use");
        }
        return keys[MD5.HashData(Encoding.UTF8.GetBytes(key))[0] % keys.Length];
    }

    private static string ValueName(string key)
    {
        return Hex(MD5.HashData(Encoding.UTF8.GetBytes(key)));
    }

    private static string CheckName(string key)
    {
        return Hex(MD5.HashData(Encoding.UTF8.GetBytes(key + "#check")));
    }

    private static string Check(string key, string type, string value, string secret)
    {
        return Hex(SHA256.HashData(Encoding.UTF8.GetBytes(key + "\n" + type + "\n" + value + "\n" + secret)));
    }

    private static byte[] Mask(byte[] data, string secret)
    {
        byte[] mask = Encoding.UTF8.GetBytes(secret);
        var result = new byte[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            result[i] = (byte)(data[i] ^ mask[i % mask.Length]);
        }
        return result;
    }

    private static string Hex(byte[] bytes)
    {
        return Convert.ToHexString(bytes).ToLowerInvariant();
    }
}
