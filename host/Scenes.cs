// The scenes the scripts load by name, built as the engine would load them: objects, components and
// inspector wiring first, then Awake and OnEnable. Each screen's part of "Main Menu" is built in its
// own file through the partial methods below.
using System.Collections.Generic;
using UnityEngine;

public class MainMenu
{
	public GameObject ui;
	public UIManager uiManager;
	public UIPanelManager panelManager;
	public FlowManager flowManager;
	public MainMenuManager mainMenuManager;
	public readonly Dictionary<string, EZUIPanel> panels = new Dictionary<string, EZUIPanel>();

	public EZUIPanel Panel( string name )
	{
		return panels[name];
	}
}

public static partial class Scenes
{
	public static readonly string[] panelNames =
	{
		"Play Screen", "Equip Screen", "IAP Screen", "Completion Screen", "Tournament Screen", "Facebeg Screen",
		"Options Screen", "Language Screen", "Support Screen", "Mission Screen", "Stats Screen", "Reward Popup Screen"
	};

	public static void Register()
	{
		EngineHost.RegisterScene( "Loading", BuildLoading );
		EngineHost.RegisterScene( "Main Menu", BuildMainMenu );
		EngineHost.RegisterScene( "Match", BuildMatch );
	}

	static void BuildLoading()
	{
		Build.Node( "Loading" ).AddComponent<Loading>();

		LoadingBarUpdater bar = Build.Node( "Loading Bar" ).AddComponent<LoadingBarUpdater>();
		bar.progressText = Build.Child<SpriteText>( bar.transform, "Progress Text" );
		bar.progressBar = Build.Child<EZUIProgressBar>( bar.transform, "Progress Bar" );
		Build.Node( "Loading Updater" ).AddComponent<LoadingUpdater>().target = bar.gameObject;

		// The services the scripts keep with DontDestroyOnLoad live in this scene.
		Build.Node( "UniqueDeviceIdentifier" ).AddComponent<UniqueDeviceIdentifier>();
		Build.Node( "AnalyticsManager" ).AddComponent<AnalyticsManager>();
		Build.Node( "EtceteraBroadcaster" ).AddComponent<EtceteraBroadcaster>();
		Build.Node( "SafeHTTP" ).AddComponent<SafeHTTP>();
		Build.Node( "TimeManager" ).AddComponent<TimeManager>();
		Build.Node( "VirtualRewardManager" ).AddComponent<VirtualRewardManager>();
		Build.Node( "LoginManager" ).AddComponent<LoginManager>();
		Build.Node( "FacebookHighscores" ).AddComponent<FacebookHighscores>();
		Build.Node( "AlertView" ).AddComponent<AlertView>();
		ConfigureLoadingNet();
		BuildLoadingHelpers();
	}

	static void BuildMainMenu()
	{
		MainMenu m = new MainMenu();
		// Woken in this order: the flow manager's OnEnable takes a saved default flow before the
		// manager's Awake decides the flow, and that Awake grants the first-time coins the screens' Awake reads.
		m.flowManager = Build.Node( "Flow Manager" ).AddComponent<FlowManager>();
		m.mainMenuManager = Build.Node( "Main Menu Manager" ).AddComponent<MainMenuManager>();
		m.ui = Build.Node( "UI" );
		m.uiManager = m.ui.AddComponent<UIManager>();
		m.panelManager = Build.Child<UIPanelManager>( m.ui.transform, "Panel Manager" );
		foreach( string name in panelNames )
			m.panels[name] = Build.Child<EZUIPanel>( m.panelManager.transform, name );

		m.flowManager.uiManagerObject = m.uiManager;
		m.flowManager.panelManagerObject = m.panelManager;
		m.flowManager.playScreenPanel = m.Panel( "Play Screen" );
		m.flowManager.equipScreenPanel = m.Panel( "Equip Screen" );
		m.flowManager.iapScreenPanel = m.Panel( "IAP Screen" );
		m.flowManager.completionScreenPanel = m.Panel( "Completion Screen" );
		m.flowManager.tournamentScreenPanel = m.Panel( "Tournament Screen" );
		m.flowManager.facebegScreenPanel = m.Panel( "Facebeg Screen" );
		m.flowManager.optionsScreenPanel = m.Panel( "Options Screen" );
		m.flowManager.languageScreenPanel = m.Panel( "Language Screen" );
		m.flowManager.supportScreenPanel = m.Panel( "Support Screen" );
		m.flowManager.missionScreenPanel = m.Panel( "Mission Screen" );
		m.flowManager.statsScreenPanel = m.Panel( "Stats Screen" );
		m.flowManager.rewardPopupScreenPanel = m.Panel( "Reward Popup Screen" );

		m.mainMenuManager.flowManager = m.flowManager;
		m.mainMenuManager.mainMenuPanelManager = m.panelManager;

		BuildMenuFlow( m );
		BuildPlayScreen( m );
		BuildOptionsScreen( m );
		BuildLanguageScreen( m );
		BuildSupportScreen( m );
		BuildMissionScreen( m );
		BuildRewardPopupScreen( m );
		BuildEquipScreen( m );
		BuildStoreScreen( m );
		BuildCompletionScreen( m );
		BuildTournamentScreen( m );
		BuildFacebegScreen( m );
		BuildStatsScreen( m );
		BuildMenuHelpers( m );
	}

	static void BuildMatch()
	{
		BuildMatchBoard();
	}

	// Loading's inspector values of the network services (net).
	static partial void ConfigureLoadingNet();
	// Popups, fade, rainbow and the flow-tagged objects (flow).
	static partial void BuildMenuFlow( MainMenu m );
	static partial void BuildPlayScreen( MainMenu m );
	static partial void BuildOptionsScreen( MainMenu m );
	static partial void BuildLanguageScreen( MainMenu m );
	static partial void BuildSupportScreen( MainMenu m );
	static partial void BuildMissionScreen( MainMenu m );
	static partial void BuildRewardPopupScreen( MainMenu m );
	// Boost, store and completion screens (boosts).
	static partial void BuildEquipScreen( MainMenu m );
	static partial void BuildStoreScreen( MainMenu m );
	static partial void BuildCompletionScreen( MainMenu m );
	// Tournament, Facebeg and stats screens (social).
	static partial void BuildTournamentScreen( MainMenu m );
	static partial void BuildFacebegScreen( MainMenu m );
	static partial void BuildStatsScreen( MainMenu m );
	// The board (board).
	static partial void BuildMatchBoard();
	// Screen helpers, analytics senders, the ad relay and the boost screen's coins label (helpers).
	static partial void BuildLoadingHelpers();
	static partial void BuildMenuHelpers( MainMenu m );
}
