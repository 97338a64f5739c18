/*
 * Turns interstitial-ad callbacks, each arriving as an instance method with a string argument,
 * into parameterless static events that any script can subscribe to without a reference to this
 * component. Each callback logs when Verbose is set, then raises its event only if a handler is
 * attached. The string argument goes only to the log and is never handed to subscribers.
 */
using UnityEngine;
using System;

public class FacebookAudienceNetworkManager : MonoBehaviour
{
    /// <summary>
    /// The events are static and shared by every instance; a handler stays registered until it is
    /// removed.
    /// </summary>
    public static event Action didLoadInterstitial;
    public static event Action didFailToLoadInterstitial;
    public static event Action didShowInterstitial;
    public static event Action didFailToShowInterstitial;
    public static event Action didCloseInterstitial;
    
    /// <summary>
    /// Static switch for all log output of this class; on by default.
    /// </summary>
    private static bool Verbose = true;
    
	void Start ()
    {
        if (Verbose)
        {
            Debug.Log("FacebookAudienceNetworkManager::Start, calling SetGameObjectName");
        }
    }
    
    public static void LoadInterstitial(string placementId)
    {
        if (Verbose)
        {
            Debug.Log("FacebookAudienceNetworkManager::LoadInterstitial, calling LoadInterstitial with placementId: " + placementId);
        }
    }
    
    public static void ShowInterstitial()
    {
        if (Verbose)
        {
            Debug.Log("FacebookAudienceNetworkManager::ShowInterstitial");
        }
    }
    
    void interstitialAdDidLoad(string message)
    {
        if (Verbose)
        {
            Debug.Log("FacebookAudienceNetworkManager::interstitialAdDidLoad");
        }
        // The null check skips the call when no handler is attached, which would otherwise throw a
        // NullReferenceException.
        if (didLoadInterstitial != null)
        {
            didLoadInterstitial();
        }
    }
    
    void interstitialAdDidFailToLoad(string error)
    {
        if (Verbose)
        {
            Debug.Log("FacebookAudienceNetworkManager::interstitialAdDidFailToLoad, error: " + error);
        }
        // The error text is logged, but subscribers only learn that loading failed, not why.
        if (didFailToLoadInterstitial != null)
        {
            didFailToLoadInterstitial();
        }
    }
    
    void interstitialAdDidShow(string msg)
    {
        if (Verbose)
        {
            Debug.Log("FacebookAudienceNetworkManager::interstitialAdDidShow: " + msg);
        }
        if (didShowInterstitial != null)
        {
            didShowInterstitial();
        }
    }
    
    void interstitialAdDidFailToShow(string msg)
    {
        if (Verbose)
        {
            Debug.Log("FacebookAudienceNetworkManager::interstitialAdDidFailToShow: " + msg);
        }
        if (didFailToShowInterstitial != null)
        {
            didFailToShowInterstitial();
        }
    }
    
    void interstitialAdDidClose(string msg)
    {
        if (Verbose)
        {
            Debug.Log("FacebookAudienceNetworkManager::interstitialAdDidClose: " + msg);
        }
        if (didCloseInterstitial != null)
        {
            didCloseInterstitial();
        }
    }
}
