// The menu's flow part of "Main Menu" (flow): popups, fade, rainbow, the flow-tagged objects, the play
// screen's buttons and the options, language, support, mission and reward popup screens.
using UnityEngine;

public static partial class Scenes
{
	// Where the scripts' popups and overlays sit while hidden.
	static readonly Vector3 hidden = new Vector3( -1000f, -1000f, 0f );

	// A popup closes by its close button, unless it has a button of its own that closes it.
	static T Popup<T>( string name, bool closeButton = true ) where T : MMPopup
	{
		// The popup is a root object with a "Message" label child, moved to the hidden position at
		// once so it starts out of view.
		T popup = Build.Node( name ).AddComponent<T>();
		popup.messageText = Build.Child<SpriteText>( popup.transform, "Message" );
		popup.transform.localPosition = hidden;
		// Of the popups built here, only the daily coin popup passes false, and it adds its own
		// claim button instead.
		if( closeButton )
			Button( popup.transform, "Close Button", popup, "userClosed" );
		return popup;
	}

	// A button whose press the MessengerButton on it broadcasts.
	static GameObject Button( Transform parent, string name )
	{
		// Build.Child has already added the EZUIButton, so Wire reuses it rather than adding a
		// second, pointing it at the MessengerButton's ButtonPressed.
		GameObject go = Build.Child<EZUIButton>( parent, name ).gameObject;
		Wire( go, go.AddComponent<MessengerButton>(), "ButtonPressed" );
		return go;
	}

	// The inspector's wiring of a button (added to the object if it has none): its press calls method on script.
	static EZUIButton Wire( GameObject go, MonoBehaviour script, string method )
	{
		// An object wired twice keeps one button, holding the later call's script and method.
		EZUIButton button = go.GetComponent<EZUIButton>() ?? go.AddComponent<EZUIButton>();
		button.scriptWithMethodToInvoke = script;
		button.methodToInvoke = method;
		return button;
	}

	static EZUIButton Button( Transform parent, string name, MonoBehaviour script, string method )
	{
		// Unlike the two-argument Button, this one calls a named method on a given script and
		// returns the button component rather than its GameObject.
		return Wire( Build.Node( name, parent ), script, method );
	}

	static partial void BuildMenuFlow( MainMenu m )
	{
		MainMenuManager menu = m.mainMenuManager;
		GameObject fade = Build.Node( "Fade" );
		// The fade node gets its own renderer before the gradient is added to it.
		Build.Sprite( fade );
		menu.fadeToBlack = fade.AddComponent<Gradient>();
		menu.oneButtonPopup = Popup<MMPopup>( "One Button Popup" );
		menu.popupDialogManager = Build.Node( "Popup Dialog Manager" ).AddComponent<MMPopupDialogManager>();
		menu.popupDialogManager.endlessModeSurveyPopup = Popup<MMPopup>( "Endless Survey Popup" );
		menu.popupDialogManager.endlessModeSurveyMessage = "Would you play an endless mode?";
		menu.dailyCoinRewardPopup = Popup<DailyCoinRewardsPopup>( "Daily Coin Popup", false );
		// The claim button calls userClaimed on the popup itself.
		menu.dailyCoinRewardPopup.claimButton = Button( menu.dailyCoinRewardPopup.transform, "Claim Button", menu.dailyCoinRewardPopup, "userClaimed" ).gameObject;

		m.flowManager.rainbow = Build.Node( "Rainbow" );
		// The rainbow is a root object carrying an Animation with the clip "rainbow".
		m.flowManager.rainbow.AddComponent<Animation>().clip = "rainbow";

		// One object per flow under a plain parent, and a new-user object under the special panel,
		// whose position setFlow leaves alone.
		GameObject flows = Build.Node( "Flow Objects", m.ui.transform );
		Build.Node( "New User Banner", flows.transform ).tag = FlowManager.newUserFlowTag;
		Build.Node( "Return User Banner", flows.transform ).tag = FlowManager.returnUserFlowTag;
		Build.Node( "Facebook User Banner", flows.transform ).tag = FlowManager.facebookUserFlowTag;
		GameObject special = Build.Node( "Special Panel", m.ui.transform );
		special.tag = FlowManager.specialPanelFlowTag;
		GameObject specialChild = Build.Node( "New User Special", special.transform );
		specialChild.tag = FlowManager.newUserFlowTag;
		// Only the plain parent's children are moved: all three banners go to y 500, and the
		// special panel's child is not among them, so it is set on its own below.
		foreach( Transform t in flows.transform )
			t.localPosition = new Vector3( 0f, 500f, 0f );
		specialChild.transform.localPosition = new Vector3( 0f, 500f, 0f );

		Build.Node( "Ask For Review" ).AddComponent<AskForReview>();
		MultiplayerManager multiplayer = Build.Node( "Multiplayer Manager" ).AddComponent<MultiplayerManager>();
		multiplayer.localPlayer = multiplayer.gameObject.AddComponent<Player>();
		// Every panel is built before any screen builder runs, so the share button can go on the
		// completion panel ahead of BuildCompletionScreen.
		FBShareButton share = Build.Child<FBShareButton>( m.Panel( "Completion Screen" ).transform, "FB Share Button" );
		Wire( share.gameObject, share, "OnButtonPressed" );
	}

	static partial void BuildPlayScreen( MainMenu m )
	{
		EZUIPanel panel = m.Panel( "Play Screen" );
		m.flowManager.playScreen = panel.gameObject.AddComponent<PlayScreen>();
		// These buttons have no target script; each one's press goes out through its
		// MessengerButton.
		foreach( string name in new string[] { "Play Button", "Tutorial Button", "Advanced Tutorial Button", "Tell-a-Friend Button",
			"More Games Button", "Facebook Button", "FB Invite Button", "Home Button" } )
			Button( panel.transform, name );
		// Each string names the flow manager method that button's press calls.
		Button( panel.transform, "Boosts Button", m.flowManager, "pushBoostScreen" );
		Button( panel.transform, "Store Button", m.flowManager, "pushStoreScreen" );
		Button( panel.transform, "Options Button", m.flowManager, "pushOptionsScreen" );
		Button( panel.transform, "Tournament Button", m.flowManager, "pushTournamentScreen" );
		Button( panel.transform, "Missions Button", m.flowManager, "pushMissionScreen" );
		Button( panel.transform, "Connect Facebook Button", m.flowManager, "pushFacebegScreen" );
		Button( panel.transform, "Endless Survey Button", m.mainMenuManager, "endlessSurveyButtonPressed" );
		SpriteNode( panel.transform, "Mission Complete Notification" ).AddComponent<MissionCompleteNotification>();
	}

	static partial void BuildOptionsScreen( MainMenu m )
	{
		EZUIPanel panel = m.Panel( "Options Screen" );
		OptionsManager o = panel.gameObject.AddComponent<OptionsManager>();
		o.optionsPanel = panel;
		o.musicSlider = Build.Child<EZUISlider>( panel.transform, "Music Slider" );
		o.fxSlider = Build.Child<EZUISlider>( panel.transform, "Fx Slider" );
		// Both sliders start at 0.9 through one chained assignment.
		o.musicSlider.Value = o.fxSlider.Value = 0.9f;
		o.tournamentButton = Build.Child<UIStateToggleBtn>( panel.transform, "Tournament Toggle" );
		o.remindersButton = Build.Child<UIStateToggleBtn>( panel.transform, "Reminders Toggle" );
		o.soloTournamentUsersBottom = Build.Child<UIStateToggleBtn>( panel.transform, "Fake Users Toggle" );
		o.facebookButton = Button( panel.transform, "Facebook Logout Button", o, "logoutFacebook" ).gameObject;
		o.languageButton = Button( panel.transform, "Language Button", m.flowManager, "pushLanguageScreen" ).gameObject;
		o.supportButton = Button( panel.transform, "Support Button", m.flowManager, "pushSupportScreen" ).gameObject;
		// The three buttons sit in a row at y -200, with x -100, 0 and 100.
		o.facebookButton.transform.localPosition = new Vector3( -100f, -200f, 0f );
		o.languageButton.transform.localPosition = new Vector3( 0f, -200f, 0f );
		o.supportButton.transform.localPosition = new Vector3( 100f, -200f, 0f );
		m.flowManager.optionsScreen = o;
	}

	static partial void BuildLanguageScreen( MainMenu m )
	{
		EZUIPanel panel = m.Panel( "Language Screen" );
		m.flowManager.languageScreen = panel.gameObject.AddComponent<LanguageManager>();
		foreach( string language in new string[] { "English", "French", "German", "Italian", "Spanish", "Russian", "Chinese",
			"Japanese", "Portugese", "Korean", "Thai", "Indonesian", "Klingon" } )
			Button( panel.transform, language + " Button", m.mainMenuManager, "On" + language );
	}

	static partial void BuildSupportScreen( MainMenu m )
	{
		EZUIPanel panel = m.Panel( "Support Screen" );
		SupportManager s = panel.gameObject.AddComponent<SupportManager>();
		s.webSupportAddress = "http://127.0.0.1/support";
		s.emailSupportAddress = "support@example.com";
		s.tokenText = Build.Child<SpriteText>( panel.transform, "Token" );
		s.versionText = Build.Child<SpriteText>( panel.transform, "Version" );
		Button( panel.transform, "Web Button", s, "OnWebPressed" );
		Button( panel.transform, "Email Button", s, "OnEmailPressed" );
		// The web page view is a separate root object, not part of the support panel.
		Build.Node( "Web Page View" ).AddComponent<WebPageView>();
		m.flowManager.supportScreen = s;
	}

	static partial void BuildMissionScreen( MainMenu m )
	{
		// The mission script sits on a hidden child of the mission panel and both managers hold
		// it; BuildEquipScreen later reads it back from the flow manager.
		MissionAchievementScreenManager mission = Build.Child<MissionAchievementScreenManager>( m.Panel( "Mission Screen" ).transform, "Missions" );
		mission.achievementsText = Build.Child<SpriteText>( mission.transform, "Achievements" );
		mission.transform.localPosition = hidden;
		m.flowManager.missionScreen = mission;
		m.mainMenuManager.missionScreen = mission;
	}

	static partial void BuildRewardPopupScreen( MainMenu m )
	{
		EZUIPanel panel = m.Panel( "Reward Popup Screen" );
		RewardPopupScreen r = panel.gameObject.AddComponent<RewardPopupScreen>();
		// The reward label is a child of the panel the RewardPopupScreen sits on.
		r.rewardLabel = Build.Child<SpriteText>( panel.transform, "Reward Label" );
		m.flowManager.rewardPopupScreen = r;
	}
}
