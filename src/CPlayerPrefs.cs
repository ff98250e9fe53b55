/*
 * Each method forwards its arguments unchanged to the matching PlayerPrefs call and returns that
 * call's result.
 */
using UnityEngine;

/// <summary>
/// Passes through to PlayerPrefs.
/// </summary>
public static class CPlayerPrefs
{
    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
