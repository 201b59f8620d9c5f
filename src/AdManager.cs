/*
 * A single persistent component sets up two ad plugins and offers static calls to show or hide a
 * bottom banner and to show a full-screen ad. Awake keeps the first instance alive across scene
 * loads and disables any later copy. Start initialises both plugins and pre-requests an
 * interstitial from each, so the static calls depend on Start having run. ShowInterstitial prefers
 * a cached Chartboost ad and otherwise falls back to AdMob, requesting a replacement after each
 * showing.
 */
using System;
using UnityEngine;

[Serializable]
public class AdManager : MonoBehaviour
{
    private string adMobBannerID;
    private string adMobInterstitialID;
    private string[] adMobTestDevices;
    private string chartBoostID;
    private string chartBoostKey;
    [NonSerialized]
    private static AdManager instance;

    public AdManager ()
    {
        this.adMobBannerID = "YOUR_ADMOB_BANNER_ID";
        this.adMobInterstitialID = "YOUR_ADMOB_INTERSTITIAL_ID";
        this.adMobTestDevices = new string[]{"YOUR_TEST_DEVICE_ID"};
        this.chartBoostID = "YOUR_CHARTBOOST_APP_ID";
        this.chartBoostKey = "YOUR_CHARTBOOST_APP_SIGNATURE";
    }

    private void Awake ()
    {
        if (instance != null) {
            enabled = false;
            return;
        } else {
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            instance = this;
        }
    }

    public virtual void Start ()
    {
        AdMobAndroid.init(this.adMobBannerID);
        AdMobAndroid.requestInterstital(this.adMobInterstitialID);
        ChartboostAndroid.init(this.chartBoostID, this.chartBoostKey, true);
        ChartboostAndroid.cacheInterstitial(null);
    }

    public virtual void Update ()
    {
    }

    public static void ShowAd ()
    {
        Debug.Log("ShowAd");
        // Any saved "RemoveAd" key suppresses the banner, whatever its value. HideAd does not
        // check this key.
        if (!PlayerPrefs.HasKey("RemoveAd")) {
            // Screens 1000 pixels wide or more get the 728x90 tablet banner. A 720-pixel-wide
            // screen gets the 320x50 phone banner.
            if (Screen.width >= 1000) {
                AdMobAndroid.createBanner(AdMobAndroidAd.tablet728x90, AdMobAdPlacement.BottomCenter);
            } else {
                AdMobAndroid.createBanner(AdMobAndroidAd.phone320x50, AdMobAdPlacement.BottomCenter);
            }

        }
    }

    public static void HideAd ()
    {
        Debug.Log("HideAd");
        AdMobAndroid.destroyBanner();
    }

    public static void ShowInterstitial ()
    {
        if (ChartboostAndroid.hasCachedInterstitial(null)) {
            ChartboostAndroid.showInterstitial(null);
            ChartboostAndroid.cacheInterstitial(null);
        } else {
            AdMobAndroid.displayInterstital();
            // The ID is read through the static instance, so an AdManager must have passed Awake
            // first.
            AdMobAndroid.requestInterstital(instance.adMobInterstitialID);
        }
    }
}
