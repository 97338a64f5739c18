// Stands in for the Facebook Android plug-in: an in-memory session that logs a local user in at once,
// and a small in-memory graph (the user and the friends a test adds, with their scores) that graph
// requests read. Dialogs and posts print. Answers reach FacebookManager's events on a later frame.
using System;
using System.Collections.Generic;
using P31RestKit;
using Prime31;
using UnityEngine;

namespace Prime31
{
	public class P31Error
	{
		public string message;

		public P31Error( string message )
		{
			this.message = message;
		}

		public override string ToString()
		{
			return message;
		}
	}

	public class Facebook
	{
		public static readonly Facebook instance = new Facebook();

		public void postImage( byte[] image, string message, Action<string, object> completionHandler )
		{
			// Nothing is uploaded in this stub; the handler always gets a null error and the fixed
			// id "photo".
			Debug.Log( "[Facebook] post image (" + image.Length + " bytes): " + message );
			if( completionHandler != null )
				NativeSide.Send( () => completionHandler( null, new Dictionary<string, object> { { "id", "photo" } } ) );
		}
	}
}

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<P31Error> loginFailedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<P31Error> dialogFailedEvent;
	public static event Action<object> graphRequestCompletedEvent;
	public static event Action<P31Error> graphRequestFailedEvent;

	internal static void sessionOpened()
	{
		if( sessionOpenedEvent != null )
			sessionOpenedEvent();
	}

	internal static void reauthorizationSucceeded()
	{
		if( reauthorizationSucceededEvent != null )
			reauthorizationSucceededEvent();
	}

	internal static void graphRequestCompleted( object result )
	{
		if( graphRequestCompletedEvent != null )
			graphRequestCompletedEvent( result );
	}

	internal static void graphRequestFailed( P31Error error )
	{
		if( graphRequestFailedEvent != null )
			graphRequestFailedEvent( error );
	}
}

public static class FacebookAndroid
{
	const string userId = "100001";
	const string userName = "Local Player";

	// The session is kept in the app's storage, as the SDK keeps its token on the device: a fresh
	// install starts logged out.
	const string sessionKey = "FacebookAndroid.session";

	static List<Tuple<string, string, long>> _friends = new List<Tuple<string, string, long>>();

	// A friend with a score, as a test would set up the graph.
	public static void addFriend( string id, string name, long score )
	{
		_friends.Add( Tuple.Create( id, name, score ) );
	}

	static Dictionary<string, object> scoreEntry( string id, string name, long score )
	{
		var user = new Dictionary<string, object> { { "id", id }, { "name", name } };
		return new Dictionary<string, object> { { "user", user }, { "score", score } };
	}

	public static void init()
	{
		Debug.Log( "[FacebookAndroid] init" );
	}

	/// <summary>
	/// In this stub, login always succeeds without a dialog, so loginFailedEvent is never raised.
	/// </summary>
	public static void loginWithReadPermissions( string[] permissions )
	{
		Debug.Log( "[FacebookAndroid] login as " + userName + " with " + string.Join( ",", permissions ) );
		grant( permissions );
		NativeSide.Send( FacebookManager.sessionOpened );
	}

	public static void reauthorizeWithPublishPermissions( string[] permissions )
	{
		Debug.Log( "[FacebookAndroid] publish permissions " + string.Join( ",", permissions ) );
		grant( permissions );
		NativeSide.Send( FacebookManager.reauthorizationSucceeded );
	}

	static void grant( string[] permissions )
	{
		var granted = getSessionPermissions();
		granted.AddRange( permissions );
		PlayerPrefs.SetString( sessionKey, string.Join( ",", granted ) );
	}

	public static bool isSessionValid()
	{
		return PlayerPrefs.HasKey( sessionKey );
	}

	public static List<object> getSessionPermissions()
	{
		return new List<object>( PlayerPrefs.GetString( sessionKey ).Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries ) );
	}

	public static void logout()
	{
		Debug.Log( "[FacebookAndroid] logout" );
		PlayerPrefs.DeleteKey( sessionKey );
	}

	public static void graphRequest( string graphPath, string httpMethod, Dictionary<string, object> parameters )
	{
		Debug.Log( "[FacebookAndroid] graph " + httpMethod + " " + graphPath );
		if( !isSessionValid() )
		{
			NativeSide.Send( () => FacebookManager.graphRequestFailed( new P31Error( "No open session for " + graphPath ) ) );
			return;
		}

		// This stub ignores httpMethod and parameters, so a POST to a path ending in "/scores"
		// gets back the score list rather than a result for the post.
		if( graphPath == "me" )
		{
			var me = new Dictionary<string, object> { { "id", userId }, { "name", userName } };
			NativeSide.Send( () => FacebookManager.graphRequestCompleted( me ) );
		}
		else if( graphPath.EndsWith( "/scores" ) )
		{
			// fresh objects each time, as a decoded answer would be
			var data = new List<object>();
			// In this stub, the local player's own score is always 0, whatever was posted.
			data.Add( scoreEntry( userId, userName, 0 ) );
			foreach( var friend in _friends )
				data.Add( scoreEntry( friend.Item1, friend.Item2, friend.Item3 ) );
			var scores = new Dictionary<string, object> { { "data", data } };
			NativeSide.Send( () => FacebookManager.graphRequestCompleted( scores ) );
		}
		else
		{
			NativeSide.Send( () => FacebookManager.graphRequestFailed( new P31Error( "Unknown graph path " + graphPath ) ) );
		}
	}

	public static void showDialog( string dialogType, Dictionary<string, string> parameters )
	{
		var fields = new List<string>();
		foreach( var entry in parameters )
			fields.Add( entry.Key + ": '" + entry.Value + "'" );
		Debug.Log( "[FacebookAndroid] dialog " + dialogType + " " + string.Join( ", ", fields ) );
	}

	public static void showFacebookShareDialog( Dictionary<string, object> parameters )
	{
		var fields = new List<string>();
		foreach( var entry in parameters )
			fields.Add( entry.Key + ": '" + entry.Value + "'" );
		Debug.Log( "[FacebookAndroid] share dialog " + string.Join( ", ", fields ) );
	}
}
