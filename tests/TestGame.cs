// Starts the program for a test as the host does, each test with its own saved data.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

public static class TestGame
{
	/// <summary>A fresh engine with the scenes registered and an empty data folder; nothing loaded yet.</summary>
	public static void Boot()
	{
		string dir = Path.Combine( Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString( "N" ) );
		Directory.CreateDirectory( dir );
		Game.Boot( dir );
	}

	/// <summary>Loads "Main Menu" straight away and runs its first frame, as after a match.</summary>
	public static void MainMenu()
	{
		EngineHost.LoadScene( "Main Menu" );
		EngineHost.Frame();
	}

	/// <summary>From "Loading" into "Main Menu", as the start runs it.</summary>
	public static void StartToMainMenu()
	{
		Boot();
		EngineHost.LoadScene( "Loading" );
		Assert.True( Game.RunToMainMenu() );
	}

	/// <summary>Launches again on the same saved data, as a player reopening the app.</summary>
	public static void Relaunch()
	{
		PlayerPrefs.Save();
		Game.Boot();
		EngineHost.LoadScene( "Loading" );
		Assert.True( Game.RunToMainMenu() );
	}

	public static void AssertNoExceptions()
	{
		Assert.Empty( Debug.lines.Where( l => l.StartsWith( "[Exception]" ) ) );
	}

	public static bool Logged( string text )
	{
		return Debug.lines.Any( l => l.Contains( text ) );
	}
}
