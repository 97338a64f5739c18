/*
 * Tracks one MoPub interstitial through static flags. The static constructor subscribes to the
 * load, fail, show and dismiss events. PreloadAd requests an ad unless ads are disabled in remote
 * config or one is already loaded, and ShowAd shows it. The handlers keep isAdPreloaded and
 * isShowingAd current, raise onAdPreloaded when an ad loads, and request the next ad after one is
 * dismissed.
 */
using UnityEngine;
using System;

public class MMAdManager
{
    private const string adUnitId           = "YOUR_MOPUB_AD_UNIT_ID";
	public static bool Verbose				= true;
    public static bool isAdPreloaded        = false;
    public static bool isShowingAd          = false;

    /// <summary>
    /// Read from remote config on every access, so a config change applies on the next call;
    /// defaults to on.
    /// </summary>
    public static bool adsEnabled
    {
        get
        {
            Properties ads   = RemoteConfig.config.GetProperties("ad_controller");
            return ads.GetBool("enable_ads", true);
        }
    }

    public static bool showAdsOnFirstLoad
    {
        get
        {
            Properties ads   = RemoteConfig.config.GetProperties("ad_controller");
            return ads.GetBool("show_ads_on_first_load", false);
        }
    }

    public static bool showAdsOnMainMenuStart
    {
        get
        {
            Properties ads   = RemoteConfig.config.GetProperties("ad_controller");
            return ads.GetBool("show_ads_on_main_menu_start", false);
        }
    }
	
	public static string adKeywords
    {
        get
        {
            Properties ads   = RemoteConfig.config.GetProperties("ad_controller");
            return ads.GetString("mopub_ad_keywords_ios", string.Empty);
        }
    }

	public static event Action onAdPreloaded;

	/// <summary>
	/// Runs once, before the first use of any static member, so the handlers are attached before
	/// the first request.
	/// </summary>
	static MMAdManager()
    {
        if(Verbose) Debug.Log("MMAdManager::initialize");
        MoPubAndroidManager.onInterstitialLoadedEvent += didLoadInterstitial;
        MoPubAndroidManager.onInterstitialFailedEvent += didFailToLoadInterstitial;
        MoPubAndroidManager.onInterstitialShownEvent += didDisplayInterstitial;
        MoPubAndroidManager.onInterstitialDismissedEvent += didDismissInterstitial;
    }

    public static void PreloadAd()
    {
        if(Verbose) Debug.Log("MMAdManager::PreloadAd");

        if(!adsEnabled)
        {
           if(Verbose) Debug.Log("MMAdManager::aborting PreloadAd, ads are not enabled");
           return;
        }

        // Skips a second request while a loaded ad is waiting; a failed load clears the flag, so
        // the next call retries.
        if(isAdPreloaded) 
        {
            if(Verbose) Debug.Log("MMAdManager::skipping ad preload, one already loaded");
            return;
        }
        
        MoPubAndroid.requestInterstitalAd(adUnitId);
    }

    public static void ShowAd()
    {
        if(Verbose) Debug.Log("MMAdManager::ShowAd");

        if(!adsEnabled)
        {
           if(Verbose) Debug.Log("MMAdManager::aborting ShowAd, ads are not enabled");
           return;
        }

        // Cleared at once because this show uses up the loaded ad.
        isAdPreloaded = false;
        MoPubAndroid.showInterstitalAd();
    }

    private static void didLoadInterstitial()
    {
        if(Verbose) Debug.Log("MMAdManager::didLoadInterstitial");
        isAdPreloaded = true;

        if(onAdPreloaded != null)
        {
            onAdPreloaded();
        }
    }

    private static void didFailToLoadInterstitial()
    {
        if(Verbose) Debug.Log("MMAdManager::failed to cache ad");
        isAdPreloaded = false;
    }

    private static void didDisplayInterstitial()
    {
        if(Verbose) Debug.Log("MMAdManager::didDisplayInterstitial");
        isAdPreloaded = false;
        isShowingAd   = true;
    }

    private static void didDismissInterstitial()
    {
        if(Verbose) Debug.Log("MMAdManager::didDismissInterstitial");
        isAdPreloaded = false;
        isShowingAd   = false;

        // Starts loading the next ad as soon as one closes, so one can be ready for the next
        // ShowAd.
        PreloadAd();
    }
}
