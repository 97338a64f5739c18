// Stand-in for the game engine's static services: simulated Time, Application (level loads, quit, paths),
// Screen, Input (a key queue), PlayerPrefs (a file under persistentDataPath), Resources, Debug, SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		static float _timeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// This stub gives the last frame's scaled delta as it is, whereas Unity smooths it over
		/// several frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float realtimeSinceStartup { get; private set; }

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value; }
		}

		internal static void Advance( float frame )
		{
			deltaTime = frame * _timeScale;
			unscaledDeltaTime = frame;
			time += deltaTime;
			// In this stub, real time is the sum of simulated frame lengths, not wall-clock time
			// as in Unity.
			realtimeSinceStartup += frame;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
			_timeScale = 1f;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
	}

	public static class Application
	{
		public const string DataPathVariable = "GAME_PERSISTENT_DATA";

		public static string loadedLevelName { get { return EngineHost.loadedLevelName; } }

		public static SystemLanguage systemLanguage = SystemLanguage.English;

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable( DataPathVariable );
				if( string.IsNullOrEmpty( path ) )
					path = Path.Combine( Path.GetTempPath(), "game-persistent-data" );
				Directory.CreateDirectory( path );
				return path;
			}
		}

		public static void LoadLevel( string name )
		{
			EngineHost.RequestLevel( name );
		}

		public static AsyncOperation LoadLevelAsync( string name )
		{
			EngineHost.RequestLevel( name );
			return new AsyncOperation();
		}

		public static void OpenURL( string url )
		{
			// This stub only logs the URL, whereas Unity opens it.
			Debug.Log( "Application.OpenURL: " + url );
		}

		public static void Quit()
		{
			Debug.Log( "Application.Quit" );
			PlayerPrefs.Save();
			EngineHost.quitRequested = true;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These sizes are fixed in this stub, whereas Unity reports the actual screen.
		/// </summary>
		public static int width = 640;
		public static int height = 960;
	}

	public static class Input
	{
		public static bool GetKeyDown( KeyCode key )
		{
			return EngineHost.keysDown.Contains( key );
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();

		static string file
		{
			get { return Path.Combine( Application.persistentDataPath, "PlayerPrefs.json" ); }
		}

		internal static void Reload()
		{
			values = new Dictionary<string, object>();
			if( !File.Exists( file ) )
				return;
			foreach( KeyValuePair<string, string[]> entry in JsonSerializer.Deserialize<Dictionary<string, string[]>>( File.ReadAllText( file ) ) )
			{
				string kind = entry.Value[0];
				string text = entry.Value[1];
				values[entry.Key] = kind == "i" ? int.Parse( text ) : kind == "f" ? float.Parse( text, System.Globalization.CultureInfo.InvariantCulture ) : (object)text;
			}
		}

		public static void Save()
		{
			var data = values.ToDictionary( v => v.Key, v => new[] { v.Value is int ? "i" : v.Value is float ? "f" : "s", Convert.ToString( v.Value, System.Globalization.CultureInfo.InvariantCulture ) } );
			File.WriteAllText( file, JsonSerializer.Serialize( data ) );
		}

		public static bool HasKey( string key ) { return values.ContainsKey( key ); }
		public static void DeleteKey( string key ) { values.Remove( key ); }
		public static void SetInt( string key, int value ) { values[key] = value; }
		public static void SetFloat( string key, float value ) { values[key] = value; }
		public static void SetString( string key, string value ) { values[key] = value; }
		public static int GetInt( string key ) { return GetInt( key, 0 ); }
		public static float GetFloat( string key ) { return GetFloat( key, 0f ); }
		public static string GetString( string key ) { return GetString( key, string.Empty ); }

		public static int GetInt( string key, int defaultValue )
		{
			object v;
			return values.TryGetValue( key, out v ) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat( string key, float defaultValue )
		{
			object v;
			return values.TryGetValue( key, out v ) && v is float ? (float)v : defaultValue;
		}

		public static string GetString( string key, string defaultValue )
		{
			object v;
			return values.TryGetValue( key, out v ) && v is string ? (string)v : defaultValue;
		}
	}

	public static class Resources
	{
		public static Object Load( string path )
		{
			Object prefab;
			if( EngineHost.prefabs.TryGetValue( path, out prefab ) )
				return prefab;
			string folder = Path.Combine( AppContext.BaseDirectory, "Resources", Path.GetDirectoryName( path ) ?? string.Empty );
			string name = Path.GetFileName( path );
			if( !Directory.Exists( folder ) )
				return null;
			string file = Directory.GetFiles( folder ).FirstOrDefault( f => Path.GetFileNameWithoutExtension( f ) == name );
			return file == null ? null : new TextAsset( File.ReadAllBytes( file ) ) { name = name };
		}
	}

	public static class Debug
	{
		/// <summary>Every line logged since the last EngineHost.Reset, for a host or test to read.</summary>
		public static readonly List<string> lines = new List<string>();

		static void Write( string level, object message )
		{
			string line = "[" + level + "] " + message;
			lines.Add( line );
			Console.WriteLine( line );
		}

		public static void Log( object message ) { Write( "Log", message ); }
		public static void LogWarning( object message ) { Write( "Warning", message ); }
		public static void LogError( object message ) { Write( "Error", message ); }
		public static void LogException( Exception exception ) { Write( "Exception", exception ); }
	}

	public static class SystemInfo
	{
		/// <summary>A random id made once and kept under persistentDataPath, as a device keeps its own.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine( Application.persistentDataPath, "device-id" );
				if( !File.Exists( file ) )
					File.WriteAllText( file, Guid.NewGuid().ToString( "N" ) );
				return File.ReadAllText( file ).Trim();
			}
		}
	}
}
