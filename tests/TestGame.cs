// Starts the program for a test as the host does, each test with its own saved data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

public static class TestGame
{
	static List<KeyValuePair<FieldInfo, object>> launchStatics;

	/// <summary>A fresh engine with the scenes registered and an empty data folder; nothing loaded yet.</summary>
	public static void Boot()
	{
		string dir = Path.Combine( Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString( "N" ) );
		Directory.CreateDirectory( dir );
		Game.Boot( dir );
		ResetScriptStatics();
	}

	// Each test is a new launch: the scripts' static fields go back to what they held at the first one.
	static void ResetScriptStatics()
	{
		if( launchStatics == null )
		{
			launchStatics = typeof( MainMenuManager ).Assembly.GetTypes()
				.Where( t => !t.IsGenericTypeDefinition && !t.IsDefined( typeof( CompilerGeneratedAttribute ), false ) )
				.SelectMany( t => t.GetFields( BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
				.Where( f => !f.IsLiteral && !f.IsInitOnly && !typeof( Delegate ).IsAssignableFrom( f.FieldType ) )
				.Select( f => new KeyValuePair<FieldInfo, object>( f, f.GetValue( null ) ) ).ToList();
			return;
		}
		foreach( KeyValuePair<FieldInfo, object> field in launchStatics )
			field.Key.SetValue( null, field.Value );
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

	/// <summary>A finger on the button of that name under the screen's object, then a frame.</summary>
	public static void Press( string button, string screen )
	{
		GameObject.Find( screen ).GetComponentsInChildren<EZUIButton>( true ).First( b => b.name == button ).Press();
		EngineHost.Frame();
	}

	// A finger lands on the first tile, slides over the others and lifts; the board then has a frame.
	public static void Swipe( params Tile[] tiles )
	{
		tiles[0].SendMessage( "OnMouseDown" );
		foreach( Tile tile in tiles.Skip( 1 ) )
			tile.SendMessage( "OnMouseEnter" );
		tiles[0].SendMessage( "OnMouseUp" );
		EngineHost.Frame();
	}

	/// <summary>
	/// From the boost screen (pushed by the play screen's button unless it shows) the Play button starts a match,
	/// where each of the chains turns the whole board red and swipes it, a snake of 48 tiles; the match then runs
	/// out into "Main Menu", which has run its first frame.
	/// </summary>
	public static void PlayMatch( int chains )
	{
		if( FlowManager.instance.currentPanelName != "Equip Screen" )
			Press( "Boosts Button", "Play Screen" );
		Press( "Play Button", "Equip Screen" );
		Assert.True( EngineHost.RunUntil( () => Application.loadedLevelName == "Match", 300 ) );
		EngineHost.Frame();
		Spectrum s = Spectrum.instance;
		Coord d = s.grid.dimensions;
		for( int i = 0; i < chains; i++ )
		{
			List<Tile> snake = new List<Tile>();
			for( int x = 0; x < d.x; x++ )
				for( int y = 0; y < d.y; y++ )
					snake.Add( s.grid.GetTile( new Coord( x, x % 2 == 0 ? y : d.y - 1 - y ) ) );
			snake.ForEach( t => t.type = TileType.Red );
			Swipe( snake.ToArray() );
		}
		Assert.True( Game.RunToMainMenu() );
	}

	public static void AssertNoExceptions()
	{
		Assert.DoesNotContain( Debug.lines, l => l.StartsWith( "[Exception]" ) );
	}

	public static bool Logged( string text )
	{
		return Debug.lines.Any( l => l.Contains( text ) );
	}
}
