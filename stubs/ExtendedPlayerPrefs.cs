// Stand-in for the ExtendedPlayerPrefs plugin: the values are kept in PlayerPrefs, so
// PlayerPrefs.DeleteAll wipes them too.
using UnityEngine;

public static class ExtendedPlayerPrefs
{
    public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
    public static float GetFloat(string key, float defaultValue) { return PlayerPrefs.GetFloat(key, defaultValue); }
    public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }
    public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
    public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
    public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
}
