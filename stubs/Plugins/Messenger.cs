// Stands in for the messenger (a static event hub keyed by message name) and its Callback delegates.
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>( T arg1 );
public delegate void Callback<T, U>( T arg1, U arg2 );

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
	static Dictionary<string, Callback> _listeners = new Dictionary<string, Callback>();

	public static void AddListener( string eventType, Callback handler )
	{
		Callback current;
		_listeners.TryGetValue( eventType, out current );
		_listeners[eventType] = current + handler;
	}

	public static void RemoveListener( string eventType, Callback handler )
	{
		Callback current;
		if( _listeners.TryGetValue( eventType, out current ) )
			_listeners[eventType] = current - handler;
	}

	public static void Broadcast( string eventType, MessengerMode mode = MessengerMode.REQUIRE_LISTENER )
	{
		Callback current;
		if( _listeners.TryGetValue( eventType, out current ) && current != null )
			current();
		else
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
	static Dictionary<string, Callback<T, U>> _listeners = new Dictionary<string, Callback<T, U>>();

	public static void AddListener( string eventType, Callback<T, U> handler )
	{
		Callback<T, U> current;
		_listeners.TryGetValue( eventType, out current );
		_listeners[eventType] = current + handler;
	}

	public static void RemoveListener( string eventType, Callback<T, U> handler )
	{
		Callback<T, U> current;
		if( _listeners.TryGetValue( eventType, out current ) )
			_listeners[eventType] = current - handler;
	}

	public static void Broadcast( string eventType, T arg1, U arg2, MessengerMode mode = MessengerMode.REQUIRE_LISTENER )
	{
		Callback<T, U> current;
		if( _listeners.TryGetValue( eventType, out current ) && current != null )
			current( arg1, arg2 );
		else
			MessengerRules.NoListener( eventType, mode );
	}
}
