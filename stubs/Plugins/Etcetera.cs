// Stands in for the Etcetera Android plug-in: prints what it would show or schedule. Button answers come back as
// the native side sends them, a message by name to the EtceteraBroadcaster object.
using System;
using UnityEngine;

public static class EtceteraAndroid
{
	public static void showAlert( string title, string message, string positiveButton )
	{
		Debug.Log( "[Etcetera] alert '" + title + "': " + message + " [" + positiveButton + "]" );
	}

	public static void showAlert( string title, string message, string positiveButton, string negativeButton )
	{
		Debug.Log( "[Etcetera] alert '" + title + "': " + message + " [" + positiveButton + "] [" + negativeButton + "]" );
	}

	public static void showEmailComposer( string toAddress, string subject, string text, bool isHTML )
	{
		Debug.Log( "[Etcetera] email composer to: '" + toAddress + "' subject: '" + subject + "' body: '" + text + "' html: " + isHTML );
	}

	public static void showSMSComposer( string body )
	{
		Debug.Log( "[Etcetera] SMS composer body: '" + body + "'" );
	}

	public static void showWebView( string title, string url )
	{
		Debug.Log( "[Etcetera] web view '" + title + "': " + url );
	}

	/// <summary>
	/// The isAmazon argument is not used in this stub; the answer events fire only when a host
	/// calls one of EtceteraAndroidManager's Raise methods.
	/// </summary>
	public static void askForReviewNow( string title, string message, string marketUrl, bool isAmazon )
	{
		Debug.Log( "[Etcetera] review prompt '" + title + "': " + message + " (" + marketUrl + ")" );
	}

	public static void showProgressDialog( string title, string message )
	{
		Debug.Log( "[Etcetera] progress dialog '" + title + "': " + message );
	}

	public static void hideProgressDialog()
	{
		Debug.Log( "[Etcetera] progress dialog hidden" );
	}

	public static void scheduleNotification( long secondsFromNow, string title, string message )
	{
		Debug.Log( "[Etcetera] notification in " + secondsFromNow + "s '" + title + "': " + message );
	}

	public static void cancelAllNotifications()
	{
		Debug.Log( "[Etcetera] notifications cancelled" );
	}

	public static void saveImageToGallery( string pathToPhoto, string title )
	{
		Debug.Log( "[Etcetera] save to gallery: " + pathToPhoto + " '" + title + "'" );
	}
}

public static class EtceteraAndroidManager
{
	public static event Action askForReviewWillOpenMarketEvent;
	public static event Action askForReviewRemindMeLaterEvent;
	public static event Action askForReviewDontAskAgainEvent;

	// The user's answer to the review prompt, as the native side reports it.
	public static void RaiseAskForReviewWillOpenMarket()
	{
		if( askForReviewWillOpenMarketEvent != null )
			askForReviewWillOpenMarketEvent();
	}

	public static void RaiseAskForReviewRemindMeLater()
	{
		if( askForReviewRemindMeLaterEvent != null )
			askForReviewRemindMeLaterEvent();
	}

	public static void RaiseAskForReviewDontAskAgain()
	{
		if( askForReviewDontAskAgainEvent != null )
			askForReviewDontAskAgainEvent();
	}
}
