// The start: does the engine's part. It starts the game server stand-in on the port the settings name,
// registers the scenes the scripts load by name, and loads them into the engine stand-in.
using System;
using UnityEngine;
using GameServerStandIn;

public static class Game
{
	public static GameServer server;

	/// <summary>Starts afresh: an empty engine with the scenes registered, its saved data under dataPath when given.</summary>
	public static void Boot( string dataPath = null )
	{
		// The last run ends on its own data (its scripts may save while torn down) before the folder changes.
		EngineHost.Reset();
		if( dataPath != null )
		{
			Environment.SetEnvironmentVariable( Application.DataPathVariable, dataPath );
			EngineHost.Reset();
		}
		Scenes.Register();
		if( server == null )
		{
			server = new GameServer();
			try
			{
				server.Start( new Uri( AppSettings.Instance.ApiHostUrl ).Port );
			}
			catch( System.Net.HttpListenerException )
			{
				// Another run on this machine holds the port: serve on a free one and point the settings there.
				System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener( System.Net.IPAddress.Loopback, 0 );
				probe.Start();
				int port = ( (System.Net.IPEndPoint)probe.LocalEndpoint ).Port;
				probe.Stop();
				server = new GameServer();
				server.Start( port );
				AppSettings.Instance.ApiHostUrl = "http://127.0.0.1:" + port + "/";
			}
		}
	}

	/// <summary>Boots and loads "Loading", which loads "Main Menu" at the end of its first frame.</summary>
	public static void Start( string dataPath = null )
	{
		Boot( dataPath );
		EngineHost.LoadScene( "Loading" );
	}

	/// <summary>Runs frames until "Main Menu" is loaded and has run its first frame.</summary>
	public static bool RunToMainMenu()
	{
		bool loaded = EngineHost.RunUntil( () => Application.loadedLevelName == "Main Menu" );
		EngineHost.Frame();
		return loaded;
	}
}
