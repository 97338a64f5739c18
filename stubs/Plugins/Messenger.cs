// Stands in for the messenger (a static event hub keyed by message name) and its Callback delegate.
using System;
using System.Collections.Generic;

public delegate void Callback<T>( T arg1 );

public enum MessengerMode
{
	REQUIRE_LISTENER,
	DONT_REQUIRE_LISTENER
}

static class MessengerRules
{
	// A message sent in the default mode must reach someone.
	public static void NoListener( string eventType, MessengerMode mode )
	{
		if( mode == MessengerMode.REQUIRE_LISTENER )
			throw new InvalidOperationException( "Broadcasting message \"" + eventType + "\" but no listener found." );
	}
}

public static class Messenger
{
	// Nothing listens for messages without arguments: a broadcast only checks its mode.
	public static void Broadcast( string eventType, MessengerMode mode = MessengerMode.REQUIRE_LISTENER )
	{
		MessengerRules.NoListener( eventType, mode );
	}
}

public static class Messenger<T>
{
	static Dictionary<string, Callback<T>> _listeners = new Dictionary<string, Callback<T>>();

	public static void AddListener( string eventType, Callback<T> handler )
	{
		Callback<T> current;
		_listeners.TryGetValue( eventType, out current );
		_listeners[eventType] = current + handler;
	}

	public static void RemoveListener( string eventType, Callback<T> handler )
	{
		Callback<T> current;
		if( _listeners.TryGetValue( eventType, out current ) )
			_listeners[eventType] = current - handler;
	}

	public static void Broadcast( string eventType, T arg1, MessengerMode mode = MessengerMode.REQUIRE_LISTENER )
	{
		Callback<T> current;
		if( _listeners.TryGetValue( eventType, out current ) && current != null )
			current( arg1 );
		else
			MessengerRules.NoListener( eventType, mode );
	}
}

public static class Messenger<T, U>
{
	// Nothing listens for messages with two arguments: a broadcast only checks its mode.
	public static void Broadcast( string eventType, T arg1, U arg2, MessengerMode mode = MessengerMode.REQUIRE_LISTENER )
	{
		MessengerRules.NoListener( eventType, mode );
	}
}
