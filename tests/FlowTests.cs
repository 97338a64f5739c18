// The menu flow, its screens and popups, daily coins, review prompt, analytics senders and screen
// helpers (issues 7 and 8), run through "Main Menu" as the host builds it.
using System.Linq;
using UnityEngine;
using Xunit;

public class FlowTests
{
	static FlowManager flow { get { return FlowManager.instance; } }

	static GameObject Find( string name )
	{
		return GameObject.Find( name );
	}

	static void Press( string button )
	{
		Find( button ).SendMessage( "ButtonPressed" );
		EngineHost.Frame();
	}

	static void Native( string method, string arg )
	{
		Find( "EtceteraBroadcaster" ).SendMessage( method, arg );
	}

	static void Analytics()
	{
		AnalyticsManager.instance.enable = AnalyticsManager.instance.verbose = true;
	}

	static void NoEx()
	{
		string ex = string.Join( "\n", Debug.lines.Where( l => l.StartsWith( "[Exception]" ) ) );
		if( ex != "" ) Assert.Fail( ex );
	}

	static int Count( string text )
	{
		return Debug.lines.Count( l => l.Contains( text ) );
	}

	[Fact]
	public void FlowFollowsTheUserAndSavedDefaultsApplyOnce()
	{
		TestGame.StartToMainMenu();
		Assert.Equal( FlowManagerFlows.NewUser, flow.currentFlow );
		Assert.True( Find( "New User Banner" ).activeSelf );
		Assert.False( Find( "Return User Banner" ).activeSelf || Find( "Facebook User Banner" ).activeSelf );
		Assert.Equal( 0f, Find( "New User Banner" ).transform.localPosition.y );
		Assert.Equal( 500f, Find( "New User Special" ).transform.localPosition.y );

		// What a returning install has saved.
		PlayerPrefs.SetInt( "ReturnUser", 1 );
		PlayerPrefs.SetString( "FlowManager-DefaultPanel", "Options Screen" );
		PlayerPrefs.SetInt( "FlowManager-DefaultFlow", 1 );
		TestGame.Relaunch();
		Assert.Equal( FlowManagerFlows.ReturnUser, flow.currentFlow );
		Assert.True( Find( "Return User Banner" ).activeSelf && !Find( "New User Banner" ).activeSelf );
		Assert.Equal( "Options Screen", flow.currentPanelName );
		Assert.True( TestGame.Logged( "change the FLOW" ) );

		TestGame.Relaunch();
		Assert.Equal( "Play Screen", flow.currentPanelName );
		NoEx();
	}

	[Fact]
	public void PanelsStackServeAndPopBackAndEscapeGoesToTheTopScreen()
	{
		TestGame.StartToMainMenu();
		Transform missions = flow.missionScreen.transform;
		flow.pushMissionScreen();
		Assert.Equal( 0f, missions.localPosition.y );
		flow.pushOptionsScreen();
		Assert.Equal( -1000f, missions.localPosition.y );
		flow.pushLanguageScreen();
		flow.pushOptionsScreen();
		Assert.Equal( "Options Screen", flow.currentPanelName );
		Assert.Equal( flow.optionsScreenPanel, flow.activePanel() );

		EngineHost.PressKey( KeyCode.Escape );
		EngineHost.Frame();
		Assert.Equal( "Mission Screen", flow.currentPanelName );
		flow.pushPlayScreen();
		flow.popPanel();
		Assert.Equal( "Play Screen", flow.currentPanelName );
		Assert.False( EngineHost.quitRequested );
		EngineHost.PressKey( KeyCode.Escape );
		EngineHost.Frame();
		Assert.True( EngineHost.quitRequested );
		NoEx();
	}

	[Fact]
	public void PlayCountsOnceAndLoadsTheMatchAfterTheFade()
	{
		TestGame.StartToMainMenu();
		Analytics();
		int plays = PlayerData.instance.playCount;
		Press( "Play Button" );
		Press( "Play Button" );
		Assert.Equal( plays + 1, PlayerData.instance.playCount );
		Assert.True( TestGame.Logged( "logEvent 'armed_0'" ) );
		Assert.Equal( "Main Menu", Application.loadedLevelName );
		Assert.True( EngineHost.RunUntil( () => Application.loadedLevelName == "Match", 60 ) );
	}

	[Fact]
	public void MenuButtonsSaveTheModeShareInviteAndShowMoreGames()
	{
		TestGame.StartToMainMenu();
		Press( "Advanced Tutorial Button" );
		Assert.Equal( SpectrumMode.AdvancedTutorial, PlayerData.instance.GetGameMode() );
		Press( "Tell-a-Friend Button" );
		Assert.True( TestGame.Logged( "[Etcetera] alert" ) );
		Native( "alertButtonClicked", "E-Mail" );
		Native( "alertButtonClicked", "SMS" );
		Assert.True( TestGame.Logged( "email composer" ) && TestGame.Logged( "SMS composer" ) );
		Press( "More Games Button" );
		Assert.True( TestGame.Logged( "[Upsight] content request more_games" ) );
		Press( "FB Invite Button" );
		Assert.True( TestGame.Logged( "dialog apprequests" ) );
		NoEx();
	}

	[Fact]
	public void FacebookLoginSetsTheFacebookFlowAndPaysTheBonusOnce()
	{
		TestGame.StartToMainMenu();
		int coins = PlayerData.instance.coins;
		Press( "Facebook Button" );
		EngineHost.RunSeconds( 4f );
		Assert.Equal( FlowManagerFlows.FacebookUser, flow.currentFlow );
		Assert.Equal( coins + 7500, PlayerData.instance.coins );

		FacebookFacade.instance.Logout();
		Press( "Facebook Button" );
		EngineHost.RunSeconds( 1f );
		Assert.Equal( coins + 7500, PlayerData.instance.coins );
		// Signed out again, for the tests after this one (the plug-in's session is static).
		FacebookFacade.instance.Logout();
		EngineHost.RunSeconds( 4f );
		NoEx();
	}

	[Fact]
	public void TheBoostScreenShowsAtMostOnePrompt()
	{
		TestGame.StartToMainMenu();
		EngineHost.RunSeconds( 1f );
		int reviews = Count( "review prompt" );
		PlayerData.instance.lives = 3;
		int coins = PlayerData.instance.coins;
		flow.pushBoostScreen();
		EngineHost.RunSeconds( 1f );
		Assert.Equal( coins + 7500, PlayerData.instance.coins );
		Assert.Contains( "7500 coins", MainMenuManager.instance.oneButtonPopup.messageText.Text );
		Assert.Equal( 0f, MainMenuManager.instance.oneButtonPopup.transform.localPosition.y );
		Assert.Equal( reviews, Count( "review prompt" ) );

		flow.pushPlayScreen();
		flow.pushBoostScreen();
		EngineHost.RunSeconds( 1f );
		Assert.Equal( reviews + 1, Count( "review prompt" ) );
		NoEx();
	}

	[Fact]
	public void PauseSendsSessionAnalyticsOnceUntilResumed()
	{
		TestGame.StartToMainMenu();
		Analytics();
		EngineHost.Pause( true );
		EngineHost.Pause( true );
		Assert.Equal( 1, Count( "named=Games_started" ) );
		EngineHost.Pause( false );
		EngineHost.Pause( true );
		Assert.Equal( 2, Count( "named=Games_started" ) );
		// A new user gets no survey bucket; a returning one gets one that stays.
		Assert.False( PlayerPrefs.HasKey( "endlesssurveykey" ) );
		PlayerPrefs.SetInt( "ReturnUser", 1 );
		TestGame.Relaunch();
		int bucket = PlayerPrefs.GetInt( "endlesssurveykey", -1 );
		Assert.InRange( bucket, 0, 1 );
		TestGame.Relaunch();
		Assert.Equal( bucket, PlayerPrefs.GetInt( "endlesssurveykey" ) );
		NoEx();
	}

	[Fact]
	public void UnclaimedAchievementsShowTheNotificationAndLeadCompletionToTheMissions()
	{
		TestGame.StartToMainMenu();
		GameObject note = Find( "Mission Complete Notification" );
		Assert.False( note.activeSelf );
		flow.pushPanel( FlowManagerPanels.CompletionScreen );
		flow.completionScreen.userPressedEscape();
		Assert.Equal( "Tournament Screen", flow.currentPanelName );

		AchievementSystem.instance.getUnclaimedAchievements().Add( "Score 100,000" );
		flow.pushPanel( FlowManagerPanels.CompletionScreen );
		flow.completionScreen.userPressedEscape();
		Assert.Equal( "Mission Screen", flow.currentPanelName );
		Assert.Equal( "Score 100,000", flow.missionScreen.achievementsText.Text );
		NoEx();
	}
}
