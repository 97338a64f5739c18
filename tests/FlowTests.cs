// The menu flow, its screens, popups and helpers, through "Main Menu" as the host builds it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Buttons are found by name together with the screen they sit under, as the host builds "Main
/// Menu".
/// </summary>
public class FlowTests
{
	static FlowManager flow => FlowManager.instance;

	static GameObject Find( string name ) => GameObject.Find( name );
	/// <summary>
	/// This delivers a message to the broadcaster object the same way the native plug-in's callback
	/// does.
	/// </summary>
	static void Native( string method, string arg ) => Find( "EtceteraBroadcaster" ).SendMessage( method, arg );
	/// <summary>
	/// Count gives exact occurrence counts, where Logged only tells whether a line appeared.
	/// </summary>
	static int Count( string text ) => Debug.lines.Count( l => l.Contains( text ) );

	static void Clean() => TestGame.AssertNoExceptions();

	static void Press( string button, string screen = "Play Screen" ) => TestGame.Press( button, screen );

	[Fact]
	public void ButtonsLeadFromThePlayScreenToEachScreenAndTheirJobs()
	{
		TestGame.StartToMainMenu();
		// Each pair is a play-screen button and the panel it must open. The play screen is pushed
		// again each time because every press leaves it.
		string[][] steps =
		{
			new[] { "Boosts Button", "Equip Screen" }, new[] { "Store Button", "IAP Screen" }, new[] { "Options Button", "Options Screen" },
			new[] { "Tournament Button", "Tournament Screen" }, new[] { "Missions Button", "Mission Screen" }, new[] { "Connect Facebook Button", "Facebeg Screen" }
		};
		foreach( string[] step in steps )
		{
			flow.pushPlayScreen();
			Press( step[0] );
			Assert.Equal( step[1], flow.currentPanelName );
		}

		flow.pushPlayScreen();
		Press( "Store Button" );
		EngineHost.RunSeconds( 1f );
		Press( "Purchase Button", "IAP Screen" );
		EngineHost.RunSeconds( 1f );
		// A purchase in the host ends in an 'Error' alert.
		Assert.True( TestGame.Logged( "[Etcetera] alert 'Error'" ) );

		Press( "Options Button" );
		Press( "Support Button", "Options Screen" );
		Press( "Email Button", "Support Screen" );
		Assert.True( TestGame.Logged( "[Etcetera] email composer to: 'support@example.com'" ) );
		Press( "Options Button" );
		Press( "Language Button", "Options Screen" );
		MainMenuManager menu = MainMenuManager.instance;
		Press( "French Button", "Language Screen" );
		// Choosing French rebuilds the menu, so the wait is for a new instance, then one frame for
		// it to run.
		Assert.True( EngineHost.RunUntil( () => MainMenuManager.instance != menu, 60 ) );
		EngineHost.Frame();
		Press( "Boosts Button" );
		Assert.StartsWith( "Prix", Object.FindObjectOfType<BoostsAddTimeButton>().costText.Text );

		// Coins are read before the equip screen's presses, so the drop after the match loads
		// covers them.
		int coins = PlayerData.instance.coins;
		Press( "Button", "Equip Screen" );
		Press( "Play Button", "Equip Screen" );
		Assert.True( EngineHost.RunUntil( () => Application.loadedLevelName == "Match", 60 ) );
		Assert.True( PlayerData.instance.coins < coins );

		// The match runs out without a chain: nothing to open, Continue goes on.
		Assert.True( Game.RunToMainMenu() );
		Press( "Continue Button", "Completion Screen" );
		Assert.Equal( "Equip Screen", flow.currentPanelName );
		Clean();
	}

	[Fact]
	public void FlowFollowsTheUserAndSavedDefaultsApplyOnce()
	{
		TestGame.StartToMainMenu();
		Assert.Equal( FlowManagerFlows.NewUser, flow.currentFlow );
		Assert.True( Find( "New User Banner" ).activeSelf );
		Assert.False( Find( "Return User Banner" ).activeSelf || Find( "Facebook User Banner" ).activeSelf );
		// A y of 0 means the banner is shown; the special's 500 means it is moved out of view.
		Assert.Equal( 0f, Find( "New User Banner" ).transform.localPosition.y );
		Assert.Equal( 500f, Find( "New User Special" ).transform.localPosition.y );

		// What a returning install has saved, once the server has the install.
		EngineHost.RunSeconds( 1f );
		// A saved value of 1 must come back as the return-user flow.
		PlayerPrefs.SetInt( "FlowManager-DefaultFlow", 1 );
		TestGame.Relaunch();
		Assert.Equal( FlowManagerFlows.ReturnUser, flow.currentFlow );
		Assert.True( Find( "Return User Banner" ).activeSelf && !Find( "New User Banner" ).activeSelf );

		// A match's end saves the completion screen as the next default panel.
		TestGame.PlayMatch( 0 );
		Assert.Equal( "Completion Screen", flow.currentPanelName );
		TestGame.Relaunch();
		Assert.Equal( "Play Screen", flow.currentPanelName );

		// A saved name with no panel here (a lives screen's) falls back to the play screen.
		PlayerPrefs.SetString( "FlowManager-DefaultPanel", "Lives Countdown Screen" );
		TestGame.Relaunch();
		Assert.Equal( "Play Screen", flow.currentPanelName );
		Clean();
	}

	[Fact]
	public void PanelsStackServeAndPopBackAndEscapeGoesToTheTopScreen()
	{
		TestGame.StartToMainMenu();
		Transform missions = flow.missionScreen.transform;
		flow.pushMissionScreen();
		// Y 0 is the visible place; a covered panel moves to -1000.
		Assert.Equal( 0f, missions.localPosition.y );
		flow.pushOptionsScreen();
		Assert.Equal( -1000f, missions.localPosition.y );
		flow.pushLanguageScreen();
		// Pushing Options again returns to its place in the stack and drops the language screen
		// above it. One Escape then lands on the mission screen.
		flow.pushOptionsScreen();
		Assert.Equal( "Options Screen", flow.currentPanelName );

		EngineHost.PressKey( KeyCode.Escape );
		EngineHost.Frame();
		Assert.Equal( "Mission Screen", flow.currentPanelName );
		flow.pushRewardPopupPanel( "500 coins!" );
		Assert.Equal( "500 coins!", flow.rewardPopupScreen.rewardLabel.Text );
		// Escape closes the reward popup and leaves the panel under it.
		EngineHost.PressKey( KeyCode.Escape );
		EngineHost.Frame();
		Assert.Equal( "Mission Screen", flow.currentPanelName );
		flow.pushPlayScreen();
		flow.popPanel();
		Assert.Equal( "Play Screen", flow.currentPanelName );
		// Escape on the play screen, the top screen, requests a quit.
		EngineHost.PressKey( KeyCode.Escape );
		EngineHost.Frame();
		Assert.True( EngineHost.quitRequested );
		Clean();
	}

	[Fact]
	public void PlayCountsOnceAndLoadsTheMatchAfterTheFade()
	{
		TestGame.StartToMainMenu();
		int plays = PlayerData.instance.playCount;
		Press( "Play Button" );
		// A second press during the fade must neither count another play nor load early.
		Press( "Play Button" );
		Assert.Equal( plays + 1, PlayerData.instance.playCount );
		Assert.True( TestGame.Logged( "logEventWithParameters 'armed_0'" ) );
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
		// This simulates the player picking E-Mail, then SMS, in the share alert.
		Native( "alertButtonClicked", "E-Mail" );
		Native( "alertButtonClicked", "SMS" );
		// The e-mail goes to no recipient; only the subject and body are filled in.
		Assert.True( TestGame.Logged( "email composer to: '' subject: '" + Translations.Xlat( "implaying" ) + "' body: '" + Translations.Xlat( "haveyouheard" ) + "'" ) );
		Assert.True( TestGame.Logged( "SMS composer body: '" + Translations.Xlat( "haveyouheard" ) + "'" ) );
		Press( "More Games Button" );
		Assert.True( TestGame.Logged( "[Upsight] content request more_games" ) );
		Press( "FB Invite Button" );
		Assert.True( TestGame.Logged( "dialog apprequests" ) );
		Clean();
	}

	[Fact]
	public void FacebookLoginSetsTheFacebookFlowAndPaysTheBonusOnce()
	{
		TestGame.StartToMainMenu();
		int coins = PlayerData.instance.coins;
		Press( "Facebook Button" );
		EngineHost.RunSeconds( 4f );
		Assert.Equal( FlowManagerFlows.FacebookUser, flow.currentFlow );
		// The login bonus is 7500 coins.
		Assert.Equal( coins + 7500, PlayerData.instance.coins );

		// Logged out on the options screen: a returning player, and it stays so.
		Press( "Options Button" );
		Press( "Facebook Logout Button", "Options Screen" );
		EngineHost.RunSeconds( 3f );
		Assert.Equal( FlowManagerFlows.ReturnUser, flow.currentFlow );
		Press( "Facebook Button" );
		EngineHost.RunSeconds( 1f );
		// A later login pays nothing more.
		Assert.Equal( coins + 7500, PlayerData.instance.coins );
		// The plug-in's session is static: signed out for the next tests.
		FacebookFacade.instance.Logout();
		EngineHost.RunSeconds( 4f );
		Clean();
	}

	[Fact]
	public void AdsShowOnTheFirstMenuLoadOnlyAsTheConfigAllows()
	{
		System.Action launch = () =>
		{
			// The flag is set before each load, so both launches run with first-load ads on.
			RemoteConfig.config.GetProperties( "ad_controller" ).SetObject( "show_ads_on_main_menu_start", true );
			EngineHost.LoadScene( "Loading" );
			Game.RunToMainMenu();
		};
		// A new user gets none unless first-load ads are on.
		TestGame.Boot();
		launch();
		EngineHost.RunSeconds( 1f );
		Assert.Equal( 0, Count( "[MoPub] show interstitial" ) );

		// Back as a returning user: an ad on the first menu load of the launch; later loads only preload one.
		PlayerPrefs.Save();
		Game.Boot();
		launch();
		EngineHost.RunFrames( 3 );
		Assert.Equal( 1, Count( "[MoPub] show interstitial" ) );
		TestGame.MainMenu();
		EngineHost.RunFrames( 3 );
		// A later menu load in the same launch shows no second ad.
		Assert.Equal( 1, Count( "[MoPub] show interstitial" ) );
		Clean();
	}

	[Fact]
	public void AFacebookPlayersFirstMenuAdClosesAndTheNextOneLoads()
	{
		TestGame.Boot();
		FacebookFacade.instance.LoginWithReadPermissions();
		RemoteConfig.config.GetProperties( "ad_controller" ).SetObject( "show_ads_on_main_menu_start", true );
		EngineHost.LoadScene( "Loading" );
		Game.RunToMainMenu();
		Assert.Equal( FlowManagerFlows.FacebookUser, flow.currentFlow );
		Assert.True( EngineHost.RunUntil( () => MMAdManager.isShowingAd, 10 ) );
		// The player closes it; another is loaded for a later show.
		EngineHost.Frame();
		Assert.False( MMAdManager.isShowingAd );
		EngineHost.Frame();
		Assert.True( MMAdManager.isAdPreloaded );
		Clean();
	}

	[Fact]
	public void TheBoostScreenShowsAtMostOnePrompt()
	{
		TestGame.StartToMainMenu();
		EngineHost.RunSeconds( 1f );
		int reviews = Count( "review prompt" );
		// With lives set and the 7500-coin popup showing, the review prompt is held back. The next
		// visit shows it.
		PlayerData.instance.lives = 3;
		int coins = PlayerData.instance.coins;
		flow.pushBoostScreen();
		EngineHost.RunSeconds( 1f );
		Assert.Equal( coins + 7500, PlayerData.instance.coins );
		Assert.Contains( "7500 coins", MainMenuManager.instance.oneButtonPopup.messageText.Text );
		Assert.Equal( reviews, Count( "review prompt" ) );

		flow.pushPlayScreen();
		flow.pushBoostScreen();
		EngineHost.RunSeconds( 1f );
		Assert.Equal( reviews + 1, Count( "review prompt" ) );
		Clean();
	}

	[Fact]
	public void TheEndlessSurveyButtonShowsTheSurveyAndItsCloseButtonHidesIt()
	{
		TestGame.StartToMainMenu();
		Press( "Endless Survey Button" );
		MMPopup survey = MainMenuManager.instance.popupDialogManager.endlessModeSurveyPopup;
		Assert.Equal( 0f, survey.transform.localPosition.y );
		Assert.Equal( "Would you play an endless mode?", survey.messageText.Text );
		Assert.Equal( 0, PlayerPrefs.GetInt( "endlesssurveykey", -1 ) );
		Press( "Close Button", "Endless Survey Popup" );
		Assert.Equal( -1000f, survey.transform.localPosition.y );
		Clean();
	}

	[Fact]
	public void PauseSendsSessionAnalyticsOnceUntilResumed()
	{
		TestGame.StartToMainMenu();
		EngineHost.Pause( true );
		// A second pause without a resume sends nothing.
		EngineHost.Pause( true );
		Assert.Equal( 1, Count( "named=Games_started" ) );
		EngineHost.Pause( false );
		EngineHost.Pause( true );
		Assert.Equal( 2, Count( "named=Games_started" ) );
		// A new user gets no survey bucket; a returning one gets one that stays.
		Assert.False( PlayerPrefs.HasKey( "endlesssurveykey" ) );
		// The wait lets the server register the install, so the relaunch counts as a returning
		// user.
		EngineHost.RunSeconds( 1f );
		TestGame.Relaunch();
		int bucket = PlayerPrefs.GetInt( "endlesssurveykey", -1 );
		Assert.InRange( bucket, 0, 1 );
		TestGame.Relaunch();
		Assert.Equal( bucket, PlayerPrefs.GetInt( "endlesssurveykey" ) );
		Clean();
	}

	[Fact]
	public void UnclaimedAchievementsShowTheNotificationAndLeadCompletionToTheMissions()
	{
		TestGame.StartToMainMenu();
		Renderer notification = Find( "Mission Complete Notification" ).renderer;
		System.Func<bool> shown = () => notification.gameObject.activeSelf && notification.enabled;
		Assert.False( shown() );
		flow.pushPanel( FlowManagerPanels.CompletionScreen );
		// With nothing unclaimed, Escape on the completion screen leads to the tournament screen.
		// With an unclaimed achievement it leads to the missions.
		flow.completionScreen.userPressedEscape();
		Assert.Equal( "Tournament Screen", flow.currentPanelName );

		// The returned list is live, so adding to it is enough for the next frame to show the
		// notification.
		AchievementSystem.instance.getUnclaimedAchievements().Add( "Score 100,000" );
		EngineHost.Frame();
		Assert.True( shown() );
		flow.pushPanel( FlowManagerPanels.CompletionScreen );
		flow.completionScreen.userPressedEscape();
		Assert.Equal( "Mission Screen", flow.currentPanelName );
		Assert.Equal( "Score 100,000", flow.missionScreen.achievementsText.Text );
		Clean();
	}

	[Fact]
	public void OptionsSaveAndReloadTheirSettingsAndLogoutGivesTheReturnFlow()
	{
		TestGame.StartToMainMenu();
		OptionsManager o = flow.optionsScreen;
		flow.pushOptionsScreen();
		o.musicSlider.Slide( 0.3f );
		o.remindersButton.ToggleState();
		Assert.Equal( 0.3f, AudioManager.GetMusicVolume() );
		Assert.Equal( 0.3f, PlayerPrefs.GetFloat( "MusicVolume" ) );
		Assert.False( Persistence.GetBool( "ReminderNotifications" ) );
		flow.popPanel();
		EngineHost.RunSeconds( 1f );
		// The controls are changed without saving, so the next push must restore them from the
		// saved values.
		o.musicSlider.Value = 1f;
		o.remindersButton.SetToggleState( "On" );
		flow.pushOptionsScreen();
		Assert.Equal( 0.3f, o.musicSlider.Value );
		Assert.Equal( "Off", o.remindersButton.StateName );
		Assert.True( TestGame.Logged( "[Etcetera] notifications cancelled" ) );
		// With reminders off, nothing is scheduled.
		Assert.Equal( 0, Count( "[Etcetera] notification in " ) );
		o.remindersButton.ToggleState();
		flow.popPanel();
		EngineHost.RunSeconds( 1f );
		flow.pushOptionsScreen();
		// 86400 s is the 24 h daily-coin reminder; no 12 h (43200 s) one is scheduled.
		Assert.True( TestGame.Logged( "[Etcetera] notification in 86400s 'Collect': Your daily coins are ready!" ) );
		Assert.False( TestGame.Logged( "[Etcetera] notification in 43200s" ) );
		// No Facebook session: support takes the Facebook button's place.
		Assert.Equal( 1000f, o.facebookButton.transform.localPosition.z );
		Assert.Equal( -100f, o.supportButton.transform.localPosition.x );
		Press( "Facebook Logout Button", "Options Screen" );
		Assert.Equal( FlowManagerFlows.ReturnUser, flow.currentFlow );
		Clean();
	}

	[Fact]
	public void SupportShowsTokenAndVersionOpensWebAndEmailAndDownloadsTheConfigOnce()
	{
		TestGame.StartToMainMenu();
		System.Func<int> downloads = () => Game.server.log.Count( q => q["action"] == "get_config" );
		int before = downloads(), version = RemoteConfig.instance.version;
		flow.pushLanguageScreen();
		flow.pushSupportScreen();
		EngineHost.RunSeconds( 1.5f );
		SupportManager s = flow.supportScreen;
		string id = UniqueDeviceIdentifier.instance.globalDeviceIdentifier;
		// Only the first 8 characters of the device id are shown, while the e-mail carries the
		// full id.
		Assert.Equal( "token: " + id.Substring( 0, 8 ), s.tokenText.Text );
		Assert.Equal( "version: config-" + version, s.versionText.Text );
		Press( "Web Button", "Support Screen" );
		Press( "Email Button", "Support Screen" );
		Assert.True( TestGame.Logged( "web view '': http://127.0.0.1/support" ) );
		Assert.True( TestGame.Logged( "support token: " + id ) );
		// The first opening of support downloads the config; reopening it later in the test does
		// not.
		Assert.Equal( before + 1, downloads() );

		EngineHost.PressKey( KeyCode.Escape );
		EngineHost.Frame();
		Assert.Equal( "Language Screen", flow.currentPanelName );
		flow.pushSupportScreen();
		EngineHost.RunSeconds( 1.5f );
		Assert.Equal( before + 1, downloads() );
		Clean();
	}

	static DailyCoinRewardsPopup DailyCoinsAfterADay()
	{
		// 25 h back is 25 × 3,600,000 = 90,000,000 ms, which is past the 24 h cooldown.
		Persistence.SetDouble( "TimedEvent_DailyCoinRewards", TimeHelper.timeStampMilliseconds - 25 * 3600000.0 );
		TestGame.Relaunch();
		return MainMenuManager.instance.dailyCoinRewardPopup;
	}

	[Fact]
	public void DailyCoinsShowAfterTheCooldownAndEachClaimPaysTheNextAmount()
	{
		TestGame.StartToMainMenu();
		PlayerData.instance.playCount = 2;
		// The first claim pays 500 and the next one 1000.
		foreach( int reward in new int[] { 500, 1000 } )
		{
			DailyCoinRewardsPopup popup = DailyCoinsAfterADay();
			Assert.Equal( new Vector3( 0f, 0f, -30f ), popup.transform.localPosition );
			// The claim button stays hidden until the server answers, within the 2 s run.
			Assert.False( popup.claimButton.activeSelf );
			EngineHost.RunSeconds( 2f );
			Assert.True( popup.claimButton.activeSelf );
			int coins = PlayerData.instance.coins;
			Press( "Claim Button", "Daily Coin Popup" );
			Assert.Equal( coins + reward, PlayerData.instance.coins );
			// a claim starts a full cooldown over again
			Assert.InRange( new TimedEvent( "DailyCoinRewards", 24 * 3600000f ).timeUntilNextEvent, 23.9f * 3600000f, 24 * 3600000f );
			Assert.Equal( -1000f, popup.transform.localPosition.y );
		}
		TestGame.Relaunch();
		// Relaunching within the cooldown keeps the popup hidden.
		Assert.Equal( -1000f, MainMenuManager.instance.dailyCoinRewardPopup.transform.localPosition.y );

		// Into a match before the answer: nothing closes.
		DailyCoinRewardsPopup waiting = DailyCoinsAfterADay();
		ApplicationState.currentUserLocationInApplication = userAppLocation.kUserIn_Game;
		EngineHost.RunSeconds( 2f );
		Assert.False( waiting.claimButton.activeSelf );
		Assert.Equal( 0f, waiting.transform.localPosition.y );
		Clean();
	}

	[Fact]
	public void ReviewPromptWaitsADaySkipsMatchesAndFollowsTheAnswer()
	{
		// A new player is not asked; back in the menu after ten games, he is, and only the new menu hears the answer.
		TestGame.StartToMainMenu();
		EngineHost.RunSeconds( 0.5f );
		Assert.Equal( 0, Count( "[Etcetera] review prompt" ) );
		PlayerData.instance.playCount = 10;
		TestGame.MainMenu();
		EngineHost.RunSeconds( 0.5f );
		Assert.Equal( 1, Count( "[Etcetera] review prompt" ) );
		// The display count is kept per bundle version.
		Assert.Equal( 1, PlayerPrefs.GetInt( "display_count_" + App.bundleVersion ) );
		EtceteraAndroidManager.RaiseAskForReviewRemindMeLater();
		Assert.Equal( 1, Count( "logEvent 'review_later'" ) );
		// "Remind me later" blocks the prompt at once.
		Assert.False( AskForReview.instance.CheckForReviewPrompt() );

		// A last review two days ago is past the one-day wait.
		PlayerPrefs.SetString( "AskForReview_lastReview" + App.bundleVersion, System.DateTime.UtcNow.AddDays( -2 ).ToString( "r" ) );
		ApplicationState.currentUserLocationInApplication = userAppLocation.kUserIn_Game;
		// The check passes during a match, but no prompt is shown there.
		Assert.True( AskForReview.instance.CheckForReviewPrompt() );
		EngineHost.RunSeconds( 0.5f );
		Assert.Equal( 1, Count( "[Etcetera] review prompt" ) );

		ApplicationState.currentUserLocationInApplication = userAppLocation.kUserIn_FrontEnd;
		EtceteraAndroidManager.RaiseAskForReviewWillOpenMarket();
		// Opening the market turns the prompt off.
		Assert.False( AskForReview.instance.CheckForReviewPrompt() );

		// "No" disables it as well, and records no time.
		string last = System.DateTime.UtcNow.AddDays( -2 ).ToString( "r" );
		PlayerPrefs.SetString( "AskForReview_lastReview" + App.bundleVersion, last );
		// Deleting this key turns the prompt back on for the "No" case.
		PlayerPrefs.DeleteKey( "AskForReview_reviewsEnabled_" + App.bundleVersion );
		Assert.True( AskForReview.instance.CheckForReviewPrompt() );
		EtceteraAndroidManager.RaiseAskForReviewDontAskAgain();
		Assert.False( AskForReview.instance.CheckForReviewPrompt() );
		Assert.Equal( last, PlayerPrefs.GetString( "AskForReview_lastReview" + App.bundleVersion ) );
		Clean();
	}

	[Fact]
	public void ACurveIsCutPastItsLimit()
	{
		Curve curve = new Curve { type = CurveType.Polynomial, polynomialLinear = 2f, polynomialLimited = true, polynomialMaximum = 4f };
		// With a linear term of 2, 4 gives 2 × 4 = 8. Past the maximum of 4 the curve gives 0
		// rather than holding 8.
		Assert.Equal( 8f, curve.Evaluate( 4f ) );
		Assert.Equal( 0f, curve.Evaluate( 5f ) );
	}
}
