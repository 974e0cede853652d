/*
 * Guards some PlayerPrefs keys against editing by hand. Save() stores, under name, a SHA-256
 * checksum of those keys' values and writes the prefs to disk; HasBeenEdited() tells that the
 * values no longer match the stored checksum. With no checksum stored yet (a fresh install), the
 * values count as edited only if one of the keys already exists.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class SafePlayerPrefs
{
    private const string Secret = "SafePlayerPrefs";

    private readonly string _name;
    private readonly string[] _keys;

    public SafePlayerPrefs(string name, string[] keys)
    {
        _name = name;
        _keys = keys;
    }

    public void Save()
    {
        PlayerPrefs.SetString(_name, GetChecksum());
        PlayerPrefs.Save();
    }

    public bool HasBeenEdited()
    {
        if (!PlayerPrefs.HasKey(_name))
        {
            foreach (string key in _keys)
            {
                if (PlayerPrefs.HasKey(key))
                    return true;
            }
            return false;
        }

        return PlayerPrefs.GetString(_name) != GetChecksum();
    }

    private string GetChecksum()
    {
        StringBuilder values = new StringBuilder(Secret).Append('|').Append(_name);
        foreach (string key in _keys)
        {
            values.Append('|').Append(key).Append('=');
            if (PlayerPrefs.HasKey(key))
            {
                values.Append(PlayerPrefs.GetInt(key)).Append(';')
                    .Append(PlayerPrefs.GetFloat(key).ToString("R", CultureInfo.InvariantCulture)).Append(';')
                    .Append(PlayerPrefs.GetString(key));
            }
        }

        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(values.ToString())));
    }
}
