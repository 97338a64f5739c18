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

	public static void AssertNoExceptions()
	{
		Assert.DoesNotContain( Debug.lines, l => l.StartsWith( "[Exception]" ) );
	}

	public static bool Logged( string text )
	{
		return Debug.lines.Any( l => l.Contains( text ) );
	}
}
