// Stand-ins for the AdMob, Chartboost and Flurry Android plugins, ad and stats services (not the
// plugins): they print what they are asked and keep the state that the scripts read.
using System.Collections.Generic;
using UnityEngine;

public enum AdMobAndroidAd { phone320x50, tablet728x90 }

public enum AdMobAdPlacement { BottomCenter }

public static class AdMobAndroid
{
    public static string bannerId;
    public static AdMobAndroidAd? banner;
    public static bool interstitialRequested;

    public static void init(string publisherId)
    {
        bannerId = publisherId;
        Debug.Log("AdMob init " + publisherId);
    }

    public static void requestInterstital(string interstitialUnitId)
    {
        interstitialRequested = true;
        Debug.Log("AdMob interstitial requested " + interstitialUnitId);
    }

    public static void createBanner(AdMobAndroidAd type, AdMobAdPlacement placement)
    {
        banner = type;
        Debug.Log("AdMob banner " + type + " at " + placement);
    }

    public static void destroyBanner()
    {
        banner = null;
        Debug.Log("AdMob banner removed");
    }

    /// <summary>Shows the requested interstitial; none is shown until one is requested.</summary>
    public static void displayInterstital()
    {
        Debug.Log(interstitialRequested ? "AdMob interstitial shown" : "AdMob has no interstitial");
        interstitialRequested = false;
    }
}

public static class ChartboostAndroid
{
    /// <summary>An interstitial asked for with cacheInterstitial is cached on a later frame.</summary>
    public static bool cached;

    public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInTestMode)
    {
        Debug.Log("Chartboost init " + appId);
    }

    public static void cacheInterstitial(string location)
    {
        Debug.Log("Chartboost caching an interstitial");
        Engine.Later(() => cached = true);
    }

    public static bool hasCachedInterstitial(string location) { return cached; }

    public static void showInterstitial(string location)
    {
        Debug.Log(cached ? "Chartboost interstitial shown" : "Chartboost has no interstitial");
        cached = false;
    }
}

public static class FlurryAndroid
{
    public static bool sessionStarted;
    public static List<string> events = new List<string>();

    public static void onStartSession(string apiKey, bool enableLogging, bool enableCrashReporting)
    {
        sessionStarted = true;
        Debug.Log("Flurry session started " + apiKey);
    }

    public static void onEndSession()
    {
        sessionStarted = false;
        Debug.Log("Flurry session ended");
    }

    public static void logEvent(string eventName)
    {
        events.Add(eventName);
        Debug.Log("Flurry event " + eventName);
    }
}
