// The weekly tournament, Facebook sign-in, high scores and the stats screen, run through the
// "Main Menu" scene as the host builds it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests build the game through Start, which boots fresh data, runs Loading into Main Menu and logs
/// out, so every test begins disconnected unless it asks to connect.
/// </summary>
public class SocialTests
{
	/// <summary>
	/// The playerID the tests expect on the local player's own row.
	/// </summary>
	const string me = "100001";

	static void Start( bool connect )
	{
		TestGame.Boot();
		EngineHost.LoadScene( "Loading" );
		Assert.True( Game.RunToMainMenu() );
		FacebookAndroid.logout();
		if( connect )
		{
			FacebookFacade.instance.LoginWithReadPermissions();
			EngineHost.Frame();
		}
		// the 3-second connection cache is static: start each test with a real check
		typeof( FacebookTournament ).GetField( "_lastFacebookCheck", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, -1000f );
	}

	/// <summary>
	/// The weekly best is saved before the screen is pushed so the list can show it; ten frames
	/// give the list time to fill.
	/// </summary>
	static FacebookTournament OpenTournament( int weeklyBest, bool connect )
	{
		Start( connect );
		FacebookHighscores.instance.saveScore( weeklyBest );
		FlowManager.instance.pushTournamentScreen();
		EngineHost.RunFrames( 10 );
		return FacebookTournament.instance;
	}

	static SoloTournamentListItem[] Rows( FacebookTournament t )
	{
		return t.fbTournamentScrollList.gameObject.GetComponentsInChildren<SoloTournamentListItem>();
	}

	[Fact]
	public void NotConnectedListsTheSoloPlayersWithYouAtTheWeeklyBestAndCountsDownToMonday()
	{
		FacebookTournament t = OpenTournament( 500000, false );

		SoloTournamentListItem[] rows = Rows( t );
		Assert.Equal( 10, rows.Length );
		// With a weekly best of 500,000, the player is the fourth of ten solo rows.
		Assert.Equal( "YOU", rows[3].userName.Text );
		Assert.Equal( 500000.ToString( "n0" ), rows[3].scoreText.Text );
		// The top three rows show no position number and are the only rows with a badge.
		Assert.Equal( new[] { "", "", "", "4", "5" }, rows.Take( 5 ).Select( r => r.position.Text ) );
		Assert.All( rows, r => Assert.False( r.tauntButton.activeSelf ) );
		Assert.Equal( Enumerable.Range( 0, 10 ).Select( i => i < 3 ? 1 : 0 ), rows.Select( r => r.badge.activeSelf ? 1 : 0 ) );
		Assert.False( t.loadingText.gameObject.activeSelf );

		DateTime reset = t.nextTournamentReset;
		Assert.Equal( DayOfWeek.Monday, reset.DayOfWeek );
		Assert.Equal( TimeSpan.Zero, reset.TimeOfDay );
		Assert.InRange( ( reset - DateTime.Now ).TotalDays, 0, 7 );
		string shown = t.countdownText.Text;
		Assert.StartsWith( (int)( reset - DateTime.Now ).TotalDays + " day", shown );
		// The countdown is checked against the real clock, so real time must pass; the engine
		// second afterwards lets the label redraw.
		Thread.Sleep( 1100 );
		EngineHost.RunSeconds( 1 );
		Assert.NotEqual( shown, t.countdownText.Text );

		// Pressing Facebook on the tournament screen starts a session from the disconnected state.
		TestGame.Press( "Facebook", "Tournament Screen" );
		Assert.True( FacebookFacade.instance.IsSessionValid() );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void ConnectedListsFriendsHighestFirstMarksThePlayerAndSendsFriendAnalyticsOncePerDay()
	{
		FacebookAndroid.addFriend( "200", "Ana Maria Lopez", 900000 );
		FacebookAndroid.addFriend( "300", "Bo", 100 );
		FacebookTournament t = OpenTournament( 500000, true );

		Assert.True( FacebookFacade.instance.HasPublishPermissions );
		Assert.Equal( "Local Player", PlayerStatsScreen.instance.playerName.Text );
		SoloTournamentListItem[] rows = Rows( t );
		Assert.Equal( rows.Select( r => r.score ).OrderByDescending( s => s ), rows.Select( r => r.score ) );
		// A friend name of three parts is shown as the first name plus the last part's initial.
		Assert.Contains( rows, r => r.userName.Text == "Ana L." && r.playerID == "200" );
		Assert.Contains( rows, r => r.userName.Text == "Bo" );
		SoloTournamentListItem self = rows.Single( r => r.playerID == me );
		Assert.Equal( new Color( 1f, 0.3f, 0f, 1f ), self.backgroundButton.Color );
		// The list scrolls so that the player's own row is the item scrolled to.
		Assert.Same( self.GetComponent<UIListItemContainer>(), t.fbTournamentScrollList.ScrolledToItem );
		// FBfriendOrig holds the number of friends, which is every row but the player's own.
		Assert.Equal( rows.Length - 1, PlayerPrefs.GetInt( "FBfriendOrig" ) );
		TestGame.Press( "FB Invite Button", "Tournament Screen" );
		Assert.True( TestGame.Logged( "dialog apprequests message: '" + Translations.Xlat( "implaying" ) ) );

		// again the same day: nothing; a day later: the daily update
		t.reStart();
		EngineHost.RunFrames( 5 );
		Assert.False( TestGame.Logged( "DAU_Update" ) );
		// Twenty-six hours back is more than a day, so the next reStart sends the daily update
		// with the friend count, rows minus one.
		PlayerPrefs.SetString( "FBfriendLast", DateTime.Now.AddHours( -26 ).ToString() );
		t.reStart();
		EngineHost.RunFrames( 5 );
		Assert.True( TestGame.Logged( "AnalyticsManager::send FB_Connect/Friends_Connected/DAU_Update event=" + ( rows.Length - 1 ) ) );
		Assert.Equal( rows.Length, Rows( t ).Length );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void ABadScoresAnswerShowsTheShareText()
	{
		FacebookTournament t = OpenTournament( 0, false );
		// An error answer in place of scores leaves the list empty and puts the share text in the
		// loading label.
		t.SendMessage( "OnScoreResponse", new Dictionary<string, object> { { "error", "expired" } } );
		EngineHost.Frame();
		Assert.Equal( Translations.Xlat( "sharepop" ), t.loadingText.Text );
		Assert.Empty( Rows( t ) );
	}

	[Fact]
	public void AScoresAnswerArrivingAfterPlayIsPressedStillLetsTheTournamentLoadAfterTheMatch()
	{
		Start( true );
		TestGame.Press( "Boosts Button", "Play Screen" );
		// Waits until the scores request has gone out, so its answer can arrive after Play is
		// pressed.
		Assert.True( EngineHost.RunUntil( () => TestGame.Logged( "graph GET " + FacebookHighscores.fbAppId + "/scores" ) ) );
		TestGame.PlayMatch( 0 );
		TestGame.Press( "Tournament Button", "Play Screen" );
		EngineHost.RunFrames( 5 );
		// After the match, the tournament still fills and includes the player's own row.
		Assert.Contains( Rows( FacebookTournament.instance ), r => r.playerID == me );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void NudgeSendsTheScoreTextToAFriendOnceIn24Hours()
	{
		FacebookAndroid.addFriend( "400", "Nia Nudge", 700000 );
		FacebookTournament t = OpenTournament( 500000, true );
		SoloTournamentListItem[] rows = Rows( t );
		SoloTournamentListItem friend = rows.Single( r => r.playerID == "400" );
		// The player's own row has no nudge button, and CanTaunt refuses the player's own ID.
		Assert.False( rows.Single( r => r.playerID == me ).tauntButton.activeSelf );
		Assert.False( t.CanTaunt( me ) );

		friend.tauntButton.GetComponent<EZUIButton>().Press();
		string score = 500000.ToString( "n0" );
		// The message carries the weekly best and the all-time best, both 500,000 from the single
		// saved score.
		Assert.True( TestGame.Logged( "dialog apprequests to: '400', message: 'I scored " + score + " in this week's tournament, and my best ever is " + score ) );
		Assert.False( friend.tauntButton.activeSelf );
		Assert.False( t.CanTaunt( "400" ) );
		// The last nudge is stored per friend ID as an RFC 1123 UTC time; 25 hours ago is past the
		// 24-hour wait, so nudging is allowed again.
		PlayerPrefs.SetString( "LastNudge-400", DateTime.UtcNow.AddHours( -25 ).ToString( "r" ) );
		Assert.True( t.CanTaunt( "400" ) );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void SaveScoreKeepsTheBestsAndTheWeeklyOneResetsOnMonday()
	{
		Start( false );
		FacebookHighscores.instance.saveScore( 300 );
		FacebookHighscores.instance.saveScore( 200 );
		// Saving 300 and then 200 leaves both the all-time and the weekly best at 300.
		Assert.Equal( 300, FacebookHighscores.allTimeHighScore );
		Assert.Equal( 300, FacebookHighscores.thisWeekHighScore );
		Assert.Equal( DayOfWeek.Monday, DateTime.Parse( PlayerPrefs.GetString( "NextTournamentReset" ) ).DayOfWeek );

		// A date with no time parses as midnight today, already passed, so the next save starts a
		// new week: the weekly best becomes 100, the all-time best stays at 300 and a future reset
		// is stored.
		PlayerPrefs.SetString( "NextTournamentReset", DateTime.Now.ToLongDateString() );
		FacebookHighscores.instance.saveScore( 100 );
		Assert.Equal( 300, FacebookHighscores.allTimeHighScore );
		Assert.Equal( 100, FacebookHighscores.thisWeekHighScore );
		Assert.True( DateTime.Parse( PlayerPrefs.GetString( "NextTournamentReset" ) ) > DateTime.Now );
	}

	[Fact]
	public void FacebegConnectLogsInAndSkipGoesBackToPlay()
	{
		Start( false );
		TestGame.Press( "Connect Facebook Button", "Play Screen" );
		// The connect button opens the Facebeg panel; Connect there starts a session and returns
		// to the Play screen.
		Assert.Equal( "Facebeg Screen", FlowManager.instance.currentPanelName );
		TestGame.Press( "Connect Button", "Facebeg Screen" );
		Assert.True( FacebookFacade.instance.IsSessionValid() );
		Assert.Equal( "Play Screen", FlowManager.instance.currentPanelName );

		TestGame.Press( "Connect Facebook Button", "Play Screen" );
		TestGame.Press( "Skip Button", "Facebeg Screen" );
		Assert.Equal( "Play Screen", FlowManager.instance.currentPanelName );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void StatsPanelComesInListsOneRowPerBoostUsedAndClosesBackToTheTournament()
	{
		FacebookTournament t = OpenTournament( 0, false );
		// Pressing the first row's background opens the stats panel.
		t.fbTournamentScrollList.GetComponentsInChildren<SoloTournamentListItem>()[0].backgroundButton.Press();
		Assert.Equal( "Stats Screen", FlowManager.instance.currentPanelName );
		// the back key on a screen with no GameScreen does nothing
		EngineHost.PressKey( KeyCode.Escape );
		EngineHost.Frame();
		Assert.Equal( "Stats Screen", FlowManager.instance.currentPanelName );

		// The cell prefab is built by hand: a list item container whose BoostStatTableCell has
		// title and text labels and a sprite icon as children.
		GameObject cellPrefab = EngineHost.Prefab( "Boost Stat Cell", root =>
		{
			root.AddComponent<UIListItemContainer>();
			BoostStatTableCell c = root.AddComponent<BoostStatTableCell>();
			c.title = Build.Child<SpriteText>( root.transform, "Title" );
			c.basicText = Build.Child<SpriteText>( root.transform, "Text" );
			c.icon = Build.Node( "Icon", root.transform );
			Build.Sprite( c.icon );
		} );
		// The list is made a child of the stats screen and filled from a PlayerStatistics with two
		// boosts used.
		UIScrollList list = Build.Child<UIScrollList>( PlayerStatsScreen.instance.transform, "Boosts" );
		PlayerStatistics stats = new PlayerStatistics();
		stats._boostsUsed[BoostTypes.START_BOMB] = 3;
		stats._boostsUsed[BoostTypes.ACTIVE_SHUFFLE] = 1;
		new BoostsStatsScrollViewBuilder( cellPrefab, PlayerStatsScreen.instance ).populateScrollListWithStats( list, stats );

		BoostStatTableCell[] cells = list.gameObject.GetComponentsInChildren<BoostStatTableCell>();
		// One row per boost used, in the order expected here: start bomb three times, then shuffle
		// once.
		Assert.Equal( new[] { "used 3 times", "used 1 times" }, cells.Select( c => c.basicText.Text ) );
		Assert.Equal( Translations.Xlat( "boost_start_bomb" ), cells[0].title.Text );
		BoostIconTextureHelper icons = BoostManager.instance.boostIconTextureHelper;
		Assert.Same( icons.boardShuffle, cells[1].icon.renderer.material.mainTexture );

		TestGame.Press( "Stats Close Button", "Stats Screen" );
		Assert.Equal( "Tournament Screen", FlowManager.instance.currentPanelName );
		// Closing returns to the tournament panel and leaves the stats panel hidden.
		Assert.True( t.fbScreenPanel.Showing && !FlowManager.instance.statsScreenPanel.Showing );
		TestGame.AssertNoExceptions();
	}
}
