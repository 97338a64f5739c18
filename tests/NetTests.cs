// Server time, virtual rewards, session ping, install and visit, score posting, run through the
// scripts as the host joins them, against the game server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class NetTests : IDisposable
{
	/// <summary>
	/// True while a test has the server stopped.
	/// </summary>
	bool serverStopped;

	public void Dispose()
	{
		// Restarts the server on the port of the API host URL, only if the test stopped it, so the
		// next test finds it running.
		if( serverStopped )
			Game.server.Start( new Uri( AppSettings.Instance.ApiHostUrl ).Port );
		// Logging out keeps a Facebook login from carrying into the next test.
		FacebookAndroid.logout();
	}

	static void Boot()
	{
		TestGame.Boot();
		// Clears under the same lock that Sent takes, so reading the log never overlaps clearing
		// it.
		lock( Game.server )
		{
			Game.server.log.Clear();
			Game.server.scores.Clear();
		}
	}

	static void Launch()
	{
		EngineHost.LoadScene( "Loading" );
		Assert.True( Game.RunToMainMenu() );
		// Six seconds past the menu give the startup requests time to be sent and answered.
		EngineHost.RunSeconds( 6f );
	}

	static void Relaunch()
	{
		TestGame.Relaunch();
		EngineHost.RunSeconds( 6f );
	}

	/// <summary>
	/// Entries without an action key are skipped, and ToList copies the matches while the lock is
	/// held.
	/// </summary>
	static List<Dictionary<string, string>> Sent( string action )
	{
		lock( Game.server )
			return Game.server.log.Where( q => q.ContainsKey( "action" ) && q["action"] == action ).ToList();
	}

	static double Now()
	{
		// Seconds since the Unix epoch in UTC, the form in which lastServerTime is stored and
		// compared here.
		return ( DateTime.UtcNow - new DateTime( 1970, 1, 1 ) ).TotalSeconds;
	}

	[Fact]
	public void ServerTimeWithinFiveSecondsOfTheDeviceIsNotSavedAndAStaleSavedOneIsNotUsed()
	{
		Boot();
		Launch();
		Assert.Single( Sent( "get_time" ) );
		// the device clock agrees with the server: nothing to replace
		Assert.False( PlayerPrefs.HasKey( "lastServerTime" ) );

		// A saved server time one hour old.
		string stale = ( Now() - 3600 ).ToString();
		PlayerPrefs.SetString( "lastServerTime", stale );
		Relaunch();
		Assert.Equal( 2, Sent( "get_time" ).Count );
		Assert.Equal( stale, PlayerPrefs.GetString( "lastServerTime" ) );
		// The stale value is neither replaced nor used: the clock stays within 5 seconds of now.
		Assert.InRange( TimeManager.instance.time, Now() - 5, Now() + 5 );

		// a pause through the time scale does not stop the time
		Time.timeScale = 0f;
		// Two seconds of real time pass while the time scale is 0, and the clock still counts
		// them.
		System.Threading.Thread.Sleep( 2000 );
		EngineHost.RunSeconds( 1f );
		Time.timeScale = 1f;
		Assert.InRange( TimeManager.instance.time, Now() - 1, Now() + 1 );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void SafeHTTPAnswersAnUnsupportedMethodWithAnErrorAndBuildsAnEmptyQuery()
	{
		Boot();
		Launch();
		SafeHTTPResult result = null;
		SafeHTTP.instance.request( SafeHTTPMethod.PUT, AppSettings.Instance.ApiHostUrl, r => result = r );
		EngineHost.Frame();
		// The PUT request answers through the callback within a frame, with an error that names
		// the method.
		Assert.Contains( "PUT", result.error );
		Assert.Equal( string.Empty, SafeHTTP.QueryFromHashtable( new System.Collections.Hashtable() ) );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void PendingRewardsAreCheckedAcceptedAndCreditedOnce()
	{
		Boot();
		Game.server.Grant( SystemInfo.deviceUniqueIdentifier, 120 );
		// Two grants, 120 and 30.
		Game.server.Grant( SystemInfo.deviceUniqueIdentifier, 30 );
		EngineHost.LoadScene( "Loading" );
		Assert.True( Game.RunToMainMenu() );
		int coins = PlayerData.instance.coins;
		EngineHost.RunSeconds( 6f );

		Assert.Single( Sent( "check_currency2" ) );
		Dictionary<string, string> accept = Assert.Single( Sent( "accept_currency2" ) );
		// Both transactions are accepted in one request: two comma-separated ids and a delta of
		// 150.
		Assert.Equal( 2, accept["transaction_ids"].Split( ',' ).Length );
		Assert.Equal( "150", accept["coins_delta"] );
		// The coins credited are the delta times coinReward.
		Assert.Equal( coins + 150 * SpectrumGlobalRules.instance.coinReward, PlayerData.instance.coins );

		// within pingResetMinutes the next launch does not ask again
		Game.server.Grant( SystemInfo.deviceUniqueIdentifier, 40 );
		coins = PlayerData.instance.coins;
		Relaunch();
		Assert.Single( Sent( "check_currency2" ) );
		// The third grant of 40 is not checked on this relaunch, so the coins do not move.
		Assert.Equal( coins, PlayerData.instance.coins );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void NothingPendingSendsNoAcceptAndMovesNoCoins()
	{
		Boot();
		EngineHost.LoadScene( "Loading" );
		Assert.True( Game.RunToMainMenu() );
		int coins = PlayerData.instance.coins;
		EngineHost.RunSeconds( 6f );

		Assert.Single( Sent( "check_currency2" ) );
		Assert.Empty( Sent( "accept_currency2" ) );
		Assert.Equal( coins, PlayerData.instance.coins );
		// The ping time is saved even when nothing was pending.
		Assert.True( PlayerPrefs.HasKey( "VirtualRewardManager-LastPing" ) );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void SessionInitIsSentOncePerEightHours()
	{
		Boot();
		Launch();
		Assert.Single( Sent( "init" ) );
		// The saved ping is parsed, converted to UTC and found within 10 seconds of now.
		DateTime pinged = DateTime.Parse( PlayerPrefs.GetString( "LoginManager-LastPing" ) ).ToUniversalTime();
		Assert.InRange( ( DateTime.UtcNow - pinged ).TotalSeconds, 0, 10 );

		// resuming and relaunching within the 8 hours stay quiet
		EngineHost.Pause( true );
		// A pause and resume within the eight hours send nothing.
		EngineHost.Pause( false );
		Relaunch();
		Assert.Single( Sent( "init" ) );

		// once they have passed, a resume pings again
		PlayerPrefs.SetString( "LoginManager-LastPing", DateTime.UtcNow.AddHours( -8 ).ToString( "r" ) );
		// The saved ping is set eight hours back in RFC1123 ("r") format, so the resume that
		// follows sends init again.
		EngineHost.Pause( true );
		EngineHost.Pause( false );
		EngineHost.RunSeconds( 2f );
		Assert.Equal( 2, Sent( "init" ).Count );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void FirstLaunchSendsInstallThenReturnsAndADayLaterAVisit()
	{
		Boot();
		Launch();
		// With no install recorded yet, the launch runs the new user flow, sends install and sends
		// no visit.
		Assert.Equal( FlowManagerFlows.NewUser, FlowManager.instance.currentFlow );
		Assert.Single( Sent( "install" ) );
		Assert.Empty( Sent( "visit" ) );

		// the recorded install makes the next launch a returning one, within a day and then after one
		Relaunch();
		Assert.Equal( FlowManagerFlows.ReturnUser, FlowManager.instance.currentFlow );
		Assert.True( GameObject.Find( "Return User Banner" ).activeSelf );
		Assert.Empty( Sent( "visit" ) );
		PlayerPrefs.SetString( "LastVisitDate", DateTime.Now.AddHours( -25 ).ToString( "G" ) );
		Relaunch();
		// The last visit is set 25 hours back in local time ("G"), so this launch sends a visit
		// with daily set to "1". Install is still sent only once.
		Assert.Equal( "1", Assert.Single( Sent( "visit" ) )["daily"] );
		Assert.Single( Sent( "install" ) );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void PostScoreNeedsALoadedUserThenPostsAndKeepsTheBests()
	{
		Boot();
		Launch();
		FacebookHighscores scores = FacebookHighscores.instance;
		scores.postScore( 500 );
		// Before login, posting sends nothing and the best stays 0.
		Assert.Empty( Sent( "post_score" ) );
		Assert.Equal( 0, FacebookHighscores.allTimeHighScore );

		// on login the tournament loads the user, then the scores
		FacebookFacade.instance.LoginWithReadPermissions();
		Assert.True( EngineHost.RunUntil( () => scores.currentUserID != string.Empty ) );
		EngineHost.RunSeconds( 2f );

		// the post's callback gets the server's answer, not a later graph result
		object answer = null;
		scores.postScore( 1200 );
		// Only the second post has a callback, and requestScores right after it must not replace
		// its answer.
		scores.postScore( 800, r => answer = r );
		scores.requestScores();
		EngineHost.RunSeconds( 6f );
		Assert.Contains( "success", Assert.IsType<SafeHTTPResult>( answer ).text );
		// Both posts reach the server in order with the user's id, and the higher one, 1,200,
		// becomes both the all-time and the weekly best.
		Assert.Equal( new[] { "1200", "800" }, Sent( "post_score" ).Select( q => q["score"] ) );
		Assert.Equal( scores.currentUserID, Sent( "post_score" )[0]["id"] );
		Assert.Equal( 1200, FacebookHighscores.allTimeHighScore );
		Assert.Equal( 1200, FacebookHighscores.thisWeekHighScore );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void UnreachableServerLeavesCoinsAndTimesAndRetriesTheInitLater()
	{
		Boot();
		Game.server.Grant( SystemInfo.deviceUniqueIdentifier, 100 );
		Game.server.Stop();
		// Set so that Dispose restarts the server if the test ends early.
		serverStopped = true;
		string stale = ( Now() - 3600 ).ToString();
		PlayerPrefs.SetString( "lastServerTime", stale );
		EngineHost.LoadScene( "Loading" );
		Assert.True( Game.RunToMainMenu() );
		int coins = PlayerData.instance.coins;
		EngineHost.RunSeconds( 6f );

		// Without a server, the granted 100 is not credited, the stale time stays, and neither
		// ping time is saved.
		Assert.Equal( coins, PlayerData.instance.coins );
		Assert.Equal( stale, PlayerPrefs.GetString( "lastServerTime" ) );
		Assert.False( PlayerPrefs.HasKey( "VirtualRewardManager-LastPing" ) );
		Assert.False( PlayerPrefs.HasKey( "LoginManager-LastPing" ) );
		// The logged error carries a message that is not empty.
		Assert.Contains( Debug.lines, l => l.Contains( "error talking to the server! result.error = " ) && !l.EndsWith( "= " ) );
		// The clock still stays within 5 seconds of the device's.
		Assert.InRange( TimeManager.instance.time, Now() - 5, Now() + 5 );
		Assert.True( TestGame.Logged( "'init' was not accepted" ) );

		Game.server.Start( new Uri( AppSettings.Instance.ApiHostUrl ).Port );
		// Cleared so that Dispose does not start the server a second time.
		serverStopped = false;
		EngineHost.Pause( true );
		EngineHost.Pause( false );
		EngineHost.RunSeconds( 2f );
		// A resume after the restart retries init once and saves the ping time.
		Assert.Single( Sent( "init" ) );
		Assert.True( PlayerPrefs.HasKey( "LoginManager-LastPing" ) );
		TestGame.AssertNoExceptions();
	}
}
