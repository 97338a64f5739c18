// The start command: "Loading" into "Main Menu", a few seconds of frames, the log on standard output.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main( string[] args )
	{
		Game.Start();
		bool reached = Game.RunToMainMenu();
		EngineHost.RunSeconds( 3f );
		Game.server.Stop();
		Console.WriteLine( "Main Menu: coins " + PlayerData.instance.coins + ", flow " + FlowManager.instance.currentFlow + ", panel " + FlowManager.instance.currentPanelName );
		int failures = Debug.lines.Count( l => l.StartsWith( "[Exception]" ) );
		Console.WriteLine( "Reached Main Menu: " + reached + "; exceptions: " + failures );
		return reached && failures == 0 ? 0 : 1;
	}
}
