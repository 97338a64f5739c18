// The native alert's answer comes back through EtceteraBroadcaster and the messenger to the live main menu only.
using System.Linq;
using UnityEngine;
using Xunit;

public class PluginsTests
{
	static void Answer( string method, string value )
	{
		GameObject.Find( "EtceteraBroadcaster" ).SendMessage( method, value );
	}

	static int Count( string text )
	{
		return Debug.lines.Count( l => l.Contains( text ) );
	}

	[Fact]
	public void AlertAnswersReachOnlyTheLiveMainMenu()
	{
		TestGame.StartToMainMenu();
		// a second load destroys the first menu, which must stop listening
		TestGame.MainMenu();

		Answer( "alertButtonClicked", "SMS" );
		Assert.Equal( 1, Count( "[Etcetera] SMS composer body: '" + Translations.Xlat( "haveyouheard" ) + "'" ) );

		// another alert's button opens nothing; answers nobody listens to are dropped quietly
		Answer( "alertButtonClicked", "OK" );
		Answer( "mailComposerFinished", "sent" );
		Assert.Equal( 1, Count( "composer" ) );
		TestGame.AssertNoExceptions();
	}
}
