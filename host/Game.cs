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
			server.Start( new Uri( AppSettings.Instance.ApiHostUrl ).Port );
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
