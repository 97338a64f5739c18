// Stands in for the Twitter Android plug-in: the login dialog logs a local user in at once and posts
// print. Answers reach TwitterManager's events on a later frame.
using System;
using P31RestKit;
using UnityEngine;

public static class TwitterManager
{
	public static event Action<string> loginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action<object> requestDidFinishEvent;
	public static event Action<string> requestDidFailEvent;

	internal static void loginSucceeded( string username )
	{
		if( loginSucceededEvent != null )
			loginSucceededEvent( username );
	}

	internal static void requestDidFinish( object result )
	{
		if( requestDidFinishEvent != null )
			requestDidFinishEvent( result );
	}
}

public static class TwitterAndroid
{
	const string username = "localplayer";
	// kept in the app's storage, as the plug-in keeps its token on the device
	const string loggedInKey = "TwitterAndroid.loggedIn";

	public static void init( string consumerKey, string consumerSecret, string callbackUrlScheme )
	{
		Debug.Log( "[TwitterAndroid] init" );
	}

	public static bool isLoggedIn()
	{
		return PlayerPrefs.HasKey( loggedInKey );
	}

	public static void showLoginDialog( bool useExternalBrowser )
	{
		Debug.Log( "[TwitterAndroid] login as " + username );
		PlayerPrefs.SetInt( loggedInKey, 1 );
		NativeSide.Send( () => TwitterManager.loginSucceeded( username ) );
	}

	public static void postStatusUpdate( string status, byte[] image )
	{
		Debug.Log( "[TwitterAndroid] post '" + status + "' with image (" + image.Length + " bytes)" );
		NativeSide.Send( () => TwitterManager.requestDidFinish( status ) );
	}
}
