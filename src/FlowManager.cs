/*
 * Runs menu navigation as a stack of EZUIPanels. pushPanel appends a panel, tells the GameScreen
 * behind it to unserve and the new one to serve, and has the UIPanelManager bring it in; popPanel
 * dismisses the top panel and brings in the one beneath. OnEnable refills a static map from panel
 * name to GameScreen and seeds the stack, honoring PlayerPrefs keys that force a flow or a first
 * panel and are deleted once read. setFlow keeps active only the tagged objects of the chosen user
 * flow. Escape and foreground events go to the screen of the top panel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class FlowManager : MonoBehaviour
{
	public static String newUserFlowTag = "Flow - New User";
	public static String returnUserFlowTag = "Flow - Return User";
	public static String facebookUserFlowTag = "Flow - Facebook User";
	public static String specialPanelFlowTag = "Flow - Special Panel";
	
	/// <summary>
	/// Keyed by each panel's GameObject name. It is static, so every FlowManager shares it, and
	/// OnEnable clears and refills it.
	/// </summary>
	private static Dictionary<string, GameScreen> _screens;
	
	public BoostManager equipScreen;
	public StoreManager storeScreen;
	public CompletionMenu completionScreen;
	public FacebookTournament tournamentScreen;
	public FacebegManager facebegScreen;
	public OptionsManager optionsScreen;
	public LanguageManager languageScreen;
	public SupportManager supportScreen;
	public MissionAchievementScreenManager missionScreen;
	public RewardPopupScreen rewardPopupScreen;
	public PlayScreen playScreen;
	
	public EZUIPanel completionScreenPanel;
	public EZUIPanel iapScreenPanel;
	public EZUIPanel optionsScreenPanel;
	public EZUIPanel languageScreenPanel;
	public EZUIPanel supportScreenPanel;
	public EZUIPanel playScreenPanel;
	public EZUIPanel equipScreenPanel;
	public EZUIPanel facebegScreenPanel;
	public EZUIPanel tournamentScreenPanel;
	public EZUIPanel missionScreenPanel;
	public EZUIPanel statsScreenPanel;
	public EZUIPanel rewardPopupScreenPanel;
	/// <summary>
	/// The navigation stack: index 0 is the bottom panel and the last element is the one on screen.
	/// </summary>
	private List<EZUIPanel> _panelList;

	public UIManager uiManagerObject;
	public UIPanelManager panelManagerObject;
	
	public FlowManagerFlows defaultFlow;
	public bool setDefaultFlowOnEnable = false;
	public bool setDefaultPanelOnEnable = false;
	public FlowManagerPanels defaultPanel = FlowManagerPanels.PlayScreen;
	public bool verbose = true;
	public bool dontAutoProgress = false;
	
	private static string _panelName;
	/// <summary>
	/// Static, so the flow chosen by setFlow outlives this component.
	/// </summary>
	private static FlowManagerFlows _currentFlow = FlowManagerFlows.NewUser;
	
	/// <summary>
	/// Filled once by GetReferences and kept, because setFlow deactivates objects that later tag
	/// searches, which return only active objects, would no longer find.
	/// </summary>
	private GameObject[] _newUserGameObjects;
	private GameObject[] _returnUserGameObjects;
	private GameObject[] _facebookUserGameObjects;
	
    private static FlowManager _instance;
	
	public GameObject rainbow;
	public float rainbowDelay = 0.5f;
	
	private bool _initializedTournamentScreen = false;
	
	/// <summary>
	/// Looked up with FindObjectOfType on first use and cached; it stays null while no active
	/// FlowManager exists in the scene.
	/// </summary>
	public static FlowManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(FlowManager)) as FlowManager;
            }
            return _instance; 
        }
    }
	
	/// <summary>
	/// Reads the UIPanelManager's current panel, so it yields the scene name of the panel, such as
	/// "Language Screen", not the no-space name kept in _panelName. It is empty when either
	/// reference is missing.
	/// </summary>
	public string currentPanelName
	{
		get
	    {        
	       if(panelManagerObject == null)
				return string.Empty;
			if(panelManagerObject.CurrentPanel == null)
				return string.Empty;
			
			return panelManagerObject.CurrentPanel.name;
		}
	}
	
	/// <summary>
	/// Setting this only records the flow; setFlow is what also toggles the flow's objects.
	/// </summary>
	public FlowManagerFlows currentFlow
	{
		get
	    {        
			return _currentFlow;
		}
		set
		{
			_currentFlow = value;
		}
	}
	
	void Start()
	{
		GetReferences();
		
		// Started by name, so the string must match the coroutine method's name exactly.
		StartCoroutine("StartRainbowAnimation");
		BonusItemsManager.instance.HideBonusItems();
	}
	
	void Update()
	{
		// Escape goes first to the GameScreen of the top panel, and then, if that panel is the
		// play screen, quits the app. The stack must hold at least one panel, because activePanel
		// reads its last element.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			EZUIPanel escapedPanel = activePanel();
			GameScreen screen = _screens[escapedPanel.name];
			if(screen != null)
			{
				screen.userPressedEscape();
			}
			
			if(escapedPanel == playScreenPanel)
			{
				Application.Quit();
			}
		}
	}
	
	void OnDestroy()
	{	
	}
	
	/// <summary>
	/// Relays a foreground event to the top panel's screen; a panel mapped to null, such as the
	/// stats panel, gets nothing.
	/// </summary>
	public void appEnteredForeground()
	{	
		GameScreen screen = _screens[activePanel().name];
		if(screen != null)
		{
			screen.appEnteredForeground();
		}
	}
	
	void GetReferences()
	{
		// Runs once: the first call caches all three tag groups, and later calls return at once.
		if(_newUserGameObjects != null)
		{
			return;
		}
		
		_newUserGameObjects = GameObject.FindGameObjectsWithTag(newUserFlowTag);
		_returnUserGameObjects = GameObject.FindGameObjectsWithTag(returnUserFlowTag);
		_facebookUserGameObjects = GameObject.FindGameObjectsWithTag(facebookUserFlowTag);
	}
	
	void OnEnable()
	{
		// Add throws on a duplicate key, so every panel listed here must have a distinct
		// GameObject name.
		if(_screens != null)
		{
			_screens.Clear();	
		}
		else
		{
			_screens = new Dictionary<string, GameScreen>();
		}
		
		_screens.Add(iapScreenPanel.name,			storeScreen);	
		_screens.Add(completionScreenPanel.name,	completionScreen);	
		_screens.Add(optionsScreenPanel.name,		optionsScreen);	
		_screens.Add(languageScreenPanel.name,		languageScreen);	
		_screens.Add(supportScreenPanel.name,		supportScreen);	
		_screens.Add(equipScreenPanel.name,			equipScreen);	
		_screens.Add(tournamentScreenPanel.name,	tournamentScreen);	
		_screens.Add(facebegScreenPanel.name,		facebegScreen);	
		_screens.Add(missionScreenPanel.name,		missionScreen);	
		_screens.Add(playScreenPanel.name,			playScreen);
		_screens.Add(rewardPopupScreenPanel.name,	rewardPopupScreen);
		// Mapped to null so that lookups for the stats panel succeed while it receives no screen
		// callbacks.
		_screens.Add(statsScreenPanel.name,		null);

		if(_panelList != null)
		{
			_panelList.Clear();	
		}
		else
		{
			_panelList = new List<EZUIPanel>();
		}
		
		// The stored key's value is never read; its presence alone applies the inspector's
		// defaultFlow once, and deleting the key stops a later enable from repeating that.
		if(setDefaultFlowOnEnable || PlayerPrefs.HasKey("FlowManager-DefaultFlow"))
		{
			Debug.Log("Looks like I need to change the FLOW to: " + defaultFlow.ToString());
			setFlow(defaultFlow);
			PlayerPrefs.DeleteKey("FlowManager-DefaultFlow");
			dontAutoProgress = true;
		}
		
		if(setDefaultPanelOnEnable || PlayerPrefs.HasKey("FlowManager-DefaultPanel"))
		{			
			if(PlayerPrefs.HasKey("FlowManager-DefaultPanel"))
			{
				String defaultPanelName = PlayerPrefs.GetString("FlowManager-DefaultPanel");
				PlayerPrefs.DeleteKey("FlowManager-DefaultPanel");
				// The saved string must use the spaced names that PanelEnumFromString matches,
				// such as "Play Screen"; any other value yields NULL_VALUE.
				FlowManagerPanels targetPanel = PanelEnumFromString(defaultPanelName);
				
				pushInitialPanel(targetPanel);
			}
			else
			{
				pushInitialPanel(defaultPanel);
			}
			
			dontAutoProgress = true;
		}

		// Guarantees a non-empty stack, which activePanel and the Escape handling need. A saved
		// NULL_VALUE or lives panel pushes nothing, so defaultPanel is pushed here instead.
		if(_panelList.Count == 0)
		{
			pushInitialPanel(defaultPanel);		
		}
		
	}
	
	void pushInitialPanel(FlowManagerPanels targetPanel)
	{
		pushPanel(targetPanel);
		// Snaps the first panel to the origin so it shows without waiting for a transition; an
		// enum with no panel pushed nothing and is skipped.
		if(panelFromEnum(targetPanel) != null)
			panelFromEnum(targetPanel).transform.position = Vector3.zero;
	}
	
	private System.Collections.IEnumerator StartRainbowAnimation()
	{
		// Waits rainbowDelay seconds after Start before playing the rainbow's animation.
		yield return new WaitForSeconds(rainbowDelay);
		rainbow.animation.Play();
	}
	
	/// <summary>
	/// After the equip panel is up, at most one follow-up prompt is tried, in priority order: lives
	/// conversion, unlocked boosts, review prompt, then the fuel slot. Each check runs only if none
	/// before it reported showing a panel.
	/// </summary>
	public void pushBoostScreen()
	{
		pushPanel(FlowManagerPanels.EquipScreen);
		if(BonusBoostsManager.instance != null)
		{
			BonusBoostsManager.instance.Initialize();
		}
		
		bool triggeredPanel = MainMenuManager.instance.DoLivesConversion();
		
		if(!triggeredPanel)
			triggeredPanel = MainMenuManager.instance.CheckForUnlockedBoosts();
		
		if(!triggeredPanel)
			triggeredPanel = AskForReview.instance.CheckForReviewPrompt();

		if (!triggeredPanel)
			triggeredPanel = InAppFuelController.CheckToShowSlot();
	}
	
	public void pushOptionsScreen()
	{
		pushPanel(FlowManagerPanels.OptionsScreen);
	}
	
	/// <summary>
	/// begin runs only on the first push for this component's lifetime, since OnEnable doesn't
	/// reset the flag. The facebeg screen, by contrast, runs begin on every push.
	/// </summary>
	public void pushTournamentScreen()
	{
		pushPanel(FlowManagerPanels.TournamentScreen);
		if(!_initializedTournamentScreen)
		{
			tournamentScreen.begin();	
			_initializedTournamentScreen = true;
		}
	}
	
	public void pushFacebegScreen()
	{
		pushPanel(FlowManagerPanels.FacebegScreen);
		facebegScreen.begin();
	}
	
	/// <summary>
	/// The inventory load is requested before the push, so it starts ahead of the store screen's
	/// servePanel.
	/// </summary>
	public void pushStoreScreen()
	{
		storeScreen.MakeSureInventoryLoaded();
		pushPanel(FlowManagerPanels.IAPScreen);
	}
	
	public void pushSupportScreen()
	{
		pushPanel(FlowManagerPanels.SupportScreen);
	}
	
	public void pushLanguageScreen()
	{
		pushPanel(FlowManagerPanels.LanguageScreen);
	}
	
	public void pushPlayScreen()
	{
		pushPanel(FlowManagerPanels.PlayScreen);
	}
	
	public void pushMissionScreen()
	{
		pushPanel(FlowManagerPanels.MissionScreen);
	}
	
	/// <summary>
	/// The label is written after pushPanel, so servePanel runs while the label still shows the
	/// previous text.
	/// </summary>
	public void pushRewardPopupPanel(string rewardDescription)
	{
		pushPanel(FlowManagerPanels.RewardPopupScreen);
		rewardPopupScreen.rewardLabel.Text = rewardDescription;
	}
	
	/// <summary>
	/// Pushing a panel that is already on the stack pops down to it. With a stack of Play, Equip
	/// and IAP, this pops IAP and Equip and leaves Play on top.
	/// </summary>
	public void resetWithPlayScreen()
	{
		pushPlayScreen();
	}
	
	public void resetWithBoostScreen()
	{
		pushBoostScreen();
	}
	
	/// <summary>
	/// Throws when the stack is empty; callers rely on OnEnable having pushed a panel.
	/// </summary>
	public EZUIPanel activePanel()
	{
		return _panelList[_panelList.Count-1];
	}
	public string getPanelName()
	{
		return _panelName;
	}
	/// <summary>
	/// Records the enum's name without spaces. NULL_VALUE and the lives values have no case here,
	/// so they leave the previous name in place.
	/// </summary>
	void setPanelName(FlowManagerPanels panel)
	{
		switch(panel)
		{
		case FlowManagerPanels.CompletionScreen:
			_panelName = "CompletionScreen";
			break;
		case FlowManagerPanels.IAPScreen:
			_panelName = "IAPScreen";
			break;
		case FlowManagerPanels.OptionsScreen:
			_panelName = "OptionsScreen";
			break;
		case FlowManagerPanels.LanguageScreen:
			_panelName = "LanguageScreen";
			break;
		case FlowManagerPanels.SupportScreen:
			_panelName = "SupportScreen";
			break;
		case FlowManagerPanels.PlayScreen:
			_panelName = "PlayScreen";
			break;
		case FlowManagerPanels.EquipScreen:
			_panelName = "EquipScreen";
			break;
		case FlowManagerPanels.TournamentScreen:
			_panelName = "TournamentScreen";
			break;
		case FlowManagerPanels.FacebegScreen:
			_panelName = "FacebegScreen";
			break;
		case FlowManagerPanels.MissionScreen:
			_panelName = "MissionScreen";
			break;
		case FlowManagerPanels.StatsScreen:
			_panelName = "StatsScreen";
			break;
		case FlowManagerPanels.RewardPopupScreen:
			_panelName = "RewardPopupScreen";
			break;
		}
	}
	
	/// <summary>
	/// Toggles the diagnostic logs inside pushPanel.
	/// </summary>
	private bool debugPushPanel = false;
	/// <summary>
	/// setPanelName runs before the null check, so _panelName takes the requested value even when
	/// no panel exists for it and nothing is pushed.
	/// </summary>
	public void pushPanel(FlowManagerPanels panel)
	{
		GetReferences();
		
		EZUIPanel p = panelFromEnum(panel);
		setPanelName(panel);
		if(p == null)
		{
			if(debugPushPanel)
			{
				Debug.Log("panel is null");
			}
			return;
		}
		
		// A panel already on the stack isn't added twice. Panels above it are popped until it is
		// on top, with no servePanel call, and the loop ends because p is in the list.
		if(_panelList.Contains(p))
		{
			while(activePanel() != p)
			{
				popPanel();	
			}
			
			if(debugPushPanel)
			{
				Debug.Log("panellist already contains panel");
			}
			return;
		}
		
		// Only the panel being covered gets unservePanel. popPanel calls neither unservePanel nor
		// servePanel, so those hooks fire only on pushes.
		if(_panelList.Count > 0)
		{
			EZUIPanel activePanel = _panelList[_panelList.Count-1];
			GameScreen screen = _screens[activePanel.name];
			if(screen != null)
			{
				screen.unservePanel();
			}
			
			if(debugPushPanel)
			{
				Debug.Log("panel list count is 0");
			}
		}
		
		GameScreen newScreen = _screens[p.name];
		if(newScreen != null)
		{
			newScreen.servePanel();
		}
		else if(debugPushPanel)
		{
			Debug.Log("screen is null");
		}
		
		_panelList.Add(p);
		panelManagerObject.BringIn(panelFromEnum(panel).name);
	}

	/// <summary>
	/// Dismisses and removes the top panel without bringing another in, and it has no empty-stack
	/// guard. Remove finds the right entry because pushPanel never stores a panel twice.
	/// </summary>
	public void popPanelWithNoTransition()
	{
		EZUIPanel oldPanelRef = _panelList[_panelList.Count-1];
		oldPanelRef.Dismiss();
		_panelList.Remove(oldPanelRef);
	}
	
	/// <summary>
	/// Keeps the bottom panel: with one panel or none, nothing happens.
	/// </summary>
	public void popPanel()
	{
		if(_panelList.Count <= 1)
			return;
		
		popPanelWithNoTransition();
		EZUIPanel newPanel = _panelList[_panelList.Count-1];
		panelManagerObject.BringIn(newPanel.name);
	}
	
	/// <summary>
	/// Returns null for NULL_VALUE and the lives values, which pushPanel treats as nothing to push.
	/// </summary>
	public EZUIPanel panelFromEnum(FlowManagerPanels panel)
	{
		switch(panel)
		{
		case FlowManagerPanels.CompletionScreen:					return completionScreenPanel;
		case FlowManagerPanels.MissionScreen:						return missionScreenPanel;
		case FlowManagerPanels.StatsScreen:							return statsScreenPanel;
		case FlowManagerPanels.EquipScreen:							return equipScreenPanel;
		case FlowManagerPanels.IAPScreen:							return iapScreenPanel;
		case FlowManagerPanels.OptionsScreen:						return optionsScreenPanel;
		case FlowManagerPanels.SupportScreen:						return supportScreenPanel;
		case FlowManagerPanels.LanguageScreen:						return languageScreenPanel;
		case FlowManagerPanels.PlayScreen:							return playScreenPanel;
		case FlowManagerPanels.TournamentScreen:					return tournamentScreenPanel;
		case FlowManagerPanels.FacebegScreen:						return facebegScreenPanel;
		case FlowManagerPanels.RewardPopupScreen:					return rewardPopupScreenPanel;
		}
		return null;
	}
	
	/// <summary>
	/// Matches the spaced panel names and is case sensitive; any other string, including an empty
	/// one, yields NULL_VALUE.
	/// </summary>
	public static FlowManagerPanels PanelEnumFromString(string panelName)
	{
		switch(panelName)
		{
			case "Completion Screen":										return FlowManagerPanels.CompletionScreen;
			case "Mission Screen": 											return FlowManagerPanels.MissionScreen;
			case "Stats Screen": 											return FlowManagerPanels.StatsScreen;
			case "Equip Screen": 											return FlowManagerPanels.EquipScreen;
			case "IAP Screen": 												return FlowManagerPanels.IAPScreen;
			case "Options Screen": 											return FlowManagerPanels.OptionsScreen;
			case "Language Screen": 										return FlowManagerPanels.LanguageScreen;
			case "Support Screen": 											return FlowManagerPanels.SupportScreen;
			case "Play Screen": 											return FlowManagerPanels.PlayScreen;
			case "Tournament Screen":										return FlowManagerPanels.TournamentScreen;
			case "Facebeg Screen":											return FlowManagerPanels.FacebegScreen;
			case "Lives Countdown Screen":									return FlowManagerPanels.LivesCountdownScreen;
			case "Lives Purchase Screen":									return FlowManagerPanels.LivesPurchaseScreen;
			case "Lives Messages Screen": 									return FlowManagerPanels.LivesMessagesScreen;
			case "Reward Popup Screen":										return FlowManagerPanels.RewardPopupScreen;
		}
		
		return FlowManagerPanels.NULL_VALUE;
	}
	
	/// <summary>
	/// Each cached group is active only when it belongs to the chosen flow. For NewUser, only the
	/// new-user group stays on, and the same holds for the other two flows.
	/// </summary>
	public void setFlow(FlowManagerFlows flow)
	{
		GetReferences();
		
		_currentFlow = flow;
		
		foreach(GameObject go in _newUserGameObjects)
		{
			go.SetActive((flow == FlowManagerFlows.NewUser) ? true : false);
		}
		
		foreach(GameObject go in _returnUserGameObjects)
		{
			go.SetActive((flow == FlowManagerFlows.ReturnUser) ? true : false);
		}
		
		foreach(GameObject go in _facebookUserGameObjects)
		{
			go.SetActive((flow == FlowManagerFlows.FacebookUser) ? true : false);
		}

		// Searched again after activation, so it finds the flow's objects that just became active.
		// Each must have a parent, since the parent's tag is read.
		GameObject[] flowGameObjects = GameObject.FindGameObjectsWithTag(TagFromFlow(flow));
		
		foreach(GameObject go in flowGameObjects)
		{
			if(go.transform.parent.tag == specialPanelFlowTag)
			{
				// This object is the direct child of the special panel parent
				// and should not have its position changed by setFlow.
				continue;
			}
			
			// Sets local y to 0 and keeps x and z, so (3, -500, 1) becomes (3, 0, 1).
			go.transform.localPosition = new Vector3(go.transform.localPosition.x, 0, go.transform.localPosition.z);
		}
	}
	
	/// <summary>
	/// Values other than the three flows map to an empty string.
	/// </summary>
	public static string TagFromFlow(FlowManagerFlows flow)
	{
		switch(flow)
		{
		case FlowManagerFlows.NewUser:			return newUserFlowTag;
		case FlowManagerFlows.ReturnUser:		return returnUserFlowTag;
		case FlowManagerFlows.FacebookUser:		return facebookUserFlowTag;
		}
		return string.Empty;
	}
	
	// Allows you to ease a simple value like an x int position over the course of a duration
	public static float GetEaseInOutPercent (float elapsedTime, float animationDuration, float startValue, float deltaValue) 
	{
	    // A quadratic ease in and out that returns a value, not a percent. Time is scaled to
	    // half-durations; the first half accelerates and the second decelerates. With duration 2,
	    // start 0 and delta 10, time 0.5 gives 1.25, time 1 gives 5 and time 2 gives 10.
	    elapsedTime /= animationDuration / 2;
	    if (elapsedTime < 1)
	    {
	      return deltaValue / 2 * elapsedTime * elapsedTime + startValue;
	    }
	    elapsedTime--;
	    return -deltaValue / 2 * ((elapsedTime) * (elapsedTime - 2) - 1) + startValue;
	}
	
	private void Log(string msg)
	{
		// Prints only while verbose is set.
		if(verbose == true)
		{
			Debug.Log(msg);
		}
	}
}
