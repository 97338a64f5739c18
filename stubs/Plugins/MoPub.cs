// Stands in for the MoPub Android plug-in (interstitials): a request loads at once, a show prints and
// the player closes the ad on the frame after it shows.
using System;
using P31RestKit;
using UnityEngine;

public static class MoPubAndroidManager
{
	public static event Action onInterstitialLoadedEvent;
	public static event Action onInterstitialFailedEvent;
	public static event Action onInterstitialShownEvent;
	public static event Action onInterstitialDismissedEvent;

	internal static void interstitialLoaded()
	{
		if( onInterstitialLoadedEvent != null )
			onInterstitialLoadedEvent();
	}

	internal static void interstitialShown()
	{
		if( onInterstitialShownEvent != null )
			onInterstitialShownEvent();
		NativeSide.Send( interstitialDismissed );
	}

	internal static void interstitialDismissed()
	{
		if( onInterstitialDismissedEvent != null )
			onInterstitialDismissedEvent();
	}
}

public static class MoPubAndroid
{
	public static void requestInterstitalAd( string adUnitId )
	{
		Debug.Log( "[MoPub] request interstitial " + adUnitId );
		NativeSide.Send( MoPubAndroidManager.interstitialLoaded );
	}

	public static void showInterstitalAd()
	{
		Debug.Log( "[MoPub] show interstitial" );
		NativeSide.Send( MoPubAndroidManager.interstitialShown );
	}
}
