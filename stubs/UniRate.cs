// Stand-in for the UniRate plugin and its Android part: the installed app's version comes from the
// environment variable APP_VERSION ("1.0" when unset); whether this version is rated is kept in
// PlayerPrefs; the store page that it would open is written out.
using System;
using UnityEngine;

public class UniRate
{
    public static UniRate Instance { get; } = new UniRate();

    public bool ratedThisVersion
    {
        get { return PlayerPrefs.GetInt("unirate_rated_" + UniRatePlugin.GetApplicationVersion(), 0) == 1; }
        set { PlayerPrefs.SetInt("unirate_rated_" + UniRatePlugin.GetApplicationVersion(), value ? 1 : 0); }
    }
}

public static class UniRatePlugin
{
    // The Android plugin needs no setting up here.
    public static void InitUniRateAndroid()
    {
    }

    // Set by a test's own call: the plugin throws, as it does where its Android part is missing.
    internal static bool fails;

    public static string GetApplicationVersion()
    {
        if (fails)
            throw new InvalidOperationException("The application version is not available");
        return Environment.GetEnvironmentVariable("APP_VERSION") ?? "1.0";
    }

    public static void OpenAndroidRatePage(string url)
    {
        Debug.Log("[UniRate] Opening page: " + url);
    }
}
