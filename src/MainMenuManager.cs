/*
 * Runs the main menu scene. On Awake it grants a one-time starting coin balance, hooks button,
 * Facebook-login and alert events, and picks a user flow from stored keys and Facebook state.
 * Start then sets audio, shows or preloads an ad, and refreshes remote config, login sync and
 * missions. Button names go through one switch to tutorials, play, sharing and Facebook actions.
 * Starting a game or changing language does not load at once: LoadScene records a target and a
 * time, and Update fades the overlay to black before loading it. Session-end analytics are sent
 * when the app pauses, and the exited flag keeps that batch to one per pause.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MainMenuManager : MonoBehaviour
{
	/// <summary>
	/// Overlay gradient whose single colour Update replaces every frame while a scene load is
	/// pending.
	/// </summary>
	public Gradient fadeToBlack;
	/// <summary>
	/// Seconds between LoadScene and the actual level load; it is also the length of the fade.
	/// </summary>
	public float loadIn = 1f;
	public UIPanelManager mainMenuPanelManager;
	
	public FlowManager flowManager;
	public BoostManager boostManager;
	public FacebookTournament facebookTournament;
	public bool forceFacebookValid = false;
	public MissionAchievementScreenManager missionScreen;
	public MMPopupDialogManager popupDialogManager;
	public DailyCoinRewardsPopup dailyCoinRewardPopup;
	public MMPopup oneButtonPopup;
	
	/// <summary>
	/// Scene name waiting to be loaded; Update reads it once _loadAt is reached.
	/// </summary>
	private string _loadScene;
	/// <summary>
	/// Time.time at which Update loads _loadScene; 0 means no load is pending, and Update relies on
	/// that.
	/// </summary>
	private float _loadAt;
	/// <summary>
	/// Set by the first OnStartPressed so that repeated presses cannot schedule a second load.
	/// </summary>
	private bool _startPressed = false;
	
	/// <summary>
	/// Assigned in Awake; the instance getter only searches the scene if it is read before Awake
	/// has run.
	/// </summary>
	private static MainMenuManager _instance;
	
	/// <summary>
	/// PlayerPrefs key holding 1 or 0, first written by DetermineEndlessSurveyState.
	/// </summary>
	private string tempEndlessSurveyKey = "endlesssurveykey";	
	
	public int coinsOverride = 0;
	
	public static MainMenuManager instance
	{
		get
		{
			if(_instance != null) return _instance;
			
			_instance = FindObjectOfType(typeof(MainMenuManager)) as MainMenuManager;
			
			return _instance;
		}
	}
	
	public bool startPressed
	{
		get
		{
			return _startPressed;
		}
	}
	
	/// <summary>
	/// Event category strings shared by the analytics calls in sendFBAnalytics and saveOnExiting.
	/// </summary>
	private string fbConnect = "FB_Connect";
	private string fbConnectContext = "Connection_Context";
	private static string sessionEnd = "SessionEnd";
	private static string sessionCumulative = "CumulativeInfo";
	private static string sessionInfo = "SessionInfo";
	private static string sessionExitInfo = "OnExitInfo";
	
	/// <summary>
	/// Sends an install event when the ReturnUser key is absent. Otherwise it sends a visit event
	/// and resets the 24-hour counts when the stored visit is over 24 hours old: 25 hours sends, 23
	/// does not. The flow is then chosen in order. A pending default is only cleared, Facebook (or
	/// forceFacebookValid) wins over the new-user check, and a user with the ReturnUser key and no
	/// Facebook gets ReturnUser.
	/// </summary>
	private void DetermineFlow()
	{
		PlayerData.instance.InitInstallDate();
		
		if(!PlayerPrefs.HasKey("ReturnUser"))
		{
			NetworkManager.Instance.SendInstall();
			//set last visit to today's date
			Persistence.SetString("LastVisitDate", DateTime.Now.ToString("G"));
		}
		else if(!Persistence.HasKey("LastVisitDate") || (DateTime.Now - Convert.ToDateTime(Persistence.GetString("LastVisitDate","1/1/1 0:00:00"))).TotalHours > 24)
		{
			NetworkManager.Instance.SendVisit(true);
			
			//set last visit to today's date
			Persistence.SetString("LastVisitDate", DateTime.Now.ToString("G"));
			PlayerData.instance.Reset24HourCounts();	
		}
		
		// Cleared first, so only the NewUser branch below leaves it true.
		SpectrumGlobalRules.instance.firstTimeUser = false;
		
		// When the flow manager already has a default flow queued, the flag is consumed and no
		// flow is set here.
		if(flowManager.setDefaultFlowOnEnable)
		{
			flowManager.setDefaultFlowOnEnable = false;
		}
		else if(FacebookTournament.isFacebookConnected || forceFacebookValid)
		{
			flowManager.setFlow(FlowManagerFlows.FacebookUser);
		}
		else if(!PlayerPrefs.HasKey("ReturnUser"))
		{
			flowManager.setFlow(FlowManagerFlows.NewUser);
			SpectrumGlobalRules.instance.firstTimeUser = true;
		}
		else if(!FacebookTournament.isFacebookConnected)
		{
			flowManager.setFlow(FlowManagerFlows.ReturnUser);
		}
		else
		{
			flowManager.setFlow(FlowManagerFlows.NewUser);
			Debug.LogWarning("Unable to determine what flow to be in! Setting to default!");
		}
	}
	
	/// <summary>
	/// Reads currentFlow, so it must run after DetermineFlow, as Awake does.
	/// </summary>
	private void DetermineEndlessSurveyState()
	{
		// don't want anything happening if we are a new user
		if(flowManager.currentFlow == FlowManagerFlows.NewUser)
			return;
		
		// The key is only written when it is absent, so each install is assigned once.
		// Random.Range(0, 2) returns 0 or 1, which gives a 50/50 split.
		if (!PlayerPrefs.HasKey(tempEndlessSurveyKey)) {
				
			//half of people who haven't seen it yet should see it
			if(UnityEngine.Random.Range (0, 2) == 0)
			{
				PlayerPrefs.SetInt(tempEndlessSurveyKey, 1);
			}
			else
			{
				PlayerPrefs.SetInt(tempEndlessSurveyKey, 0);
			}
					
			//save it
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Shows the survey and then stores 0, the same value as the half that was not selected.
	/// </summary>
	private void endlessSurveyButtonPressed()
	{
		popupDialogManager.presentEndlessModeSurveyCentered();
		
		PlayerPrefs.SetInt(tempEndlessSurveyKey, 0);
		PlayerPrefs.Save();
	}
	
	void Awake()
	{
		// Set before anything else so that instance lookups made during the calls below return
		// this object.
		_instance = this;
		
		//temporary coin reward for first-time game load
		if (!PlayerPrefs.HasKey("FirstTimeCoinReward")) {
			// The starting balance comes from remote config, 20000 if the property is missing, and
			// the FirstTimeCoinReward key limits it to one grant.
			PlayerData.instance.addCoins(RemoteConfig.config.GetProperties("options").GetInt("starting-currency", 20000));
			PlayerPrefs.SetInt("FirstTimeCoinReward", 1);
		}
		
		// A negative balance is clamped to 0 and saved at once.
		if (PlayerData.instance.coins < 0) {
			PlayerData.instance.setCoinsWithoutMultiplier(0);
			PlayerData.instance.Save();
		}
		
		if(mainMenuPanelManager == null)
		{
			mainMenuPanelManager = FindObjectOfType(typeof(UIPanelManager)) as UIPanelManager;
		}
		
		// Every listener added here has a matching removal in OnDestroy.
		MessengerButton.AddListener(OnButtonPressed);
		FacebookManager.sessionOpenedEvent += OnFacebookLogin;
		Messenger<string>.AddListener("EtceteraAlertButtonClicked", OnAlertButtonClicked);
		
		DetermineFlow();
		DetermineEndlessSurveyState();
		
		// Created once. OnEnable, which Unity runs after Awake, uses it to show the daily reward
		// popup.
		if(dailycoins == null)
		{
			dailycoins = new DailyCoinRewardsSystem(dailyCoinRewardPopup);
		}
	}
	
	void OnEnable()
	{
		// Shown only to players with more than one play, on a device that reports internet
		// capability.
		if(Device.isInternetCapable() && PlayerData.instance.playCount > 1 && dailycoins != null)
		{
			dailycoins.displayWithMessageAndPosition(Translations.Xlat("dailycoin"), new Vector3(0f, 0f, -30f));
		}
	}
	
	/// <summary>
	/// Also removes the ad-preloaded handler that tryShowingAds may have left subscribed.
	/// </summary>
	void OnDestroy()
	{
		MessengerButton.RemoveListener(OnButtonPressed);
		FacebookManager.sessionOpenedEvent -= OnFacebookLogin;
		Messenger<string>.RemoveListener("EtceteraAlertButtonClicked", OnAlertButtonClicked);
		MMAdManager.onAdPreloaded -= onAdPreloaded;

	}
		
	/// <summary>
	/// Buckets playCount for analytics as 0, 1, 2-10, 11-50, or +51 for anything else. For example,
	/// 7 plays gives "2-10", and bucketName returns "Bucket2-10".
	/// </summary>
	private string useCountName()
	{
		if(PlayerData.instance.playCount == 0)
		{
			return "0";
		}
		else if(PlayerData.instance.playCount == 1)
		{
			return "1";
		}
		else if(PlayerData.instance.playCount >= 2 && PlayerData.instance.playCount <= 10)
		{
			return "2-10";
		}
		else if(PlayerData.instance.playCount >= 11 && PlayerData.instance.playCount <= 50)
		{
			return "11-50";
		}
		else
		{
			return "+51";
		}
	}
	
	private string bucketName()
	{
		return "Bucket"+useCountName();
	}
	
	private string onGameScreen()
	{
		return flowManager.getPanelName(); //returns String of current panel name
	}
	
	/// <summary>
	/// These getters return 0 when the object they read from is missing, so the analytics calls
	/// still send a value.
	/// </summary>
	public int getAverageScore()
	{
		return SpectrumGlobalRules.instance ? (int)SpectrumGlobalRules.instance.averageScore : 0;  
	}
	
	public int getHighScore()
	{
		return SpectrumGlobalRules.instance ? SpectrumGlobalRules.instance.highScore : 0;  
	}
	
	private int getWeeklyScore()
	{
		return FacebookHighscores.thisWeekHighScore;
	}
	
	private int getGamesStarted()
	{
		return PlayerPrefs.GetInt("playsThisTime");  
	}
	
	private int wasAdShowing()
	{
		return (MMAdManager.isShowingAd ? 1 : 0);
	}
	
	private int getPlayCount()
	{
		return PlayerData.instance ? PlayerData.instance.playCount : 0;  
	}
	
	private bool exited = false;
	/// <summary>
	/// The exited flag keeps the six session-end events to one batch per pause;
	/// OnApplicationPause(false) clears it.
	/// </summary>
	public void saveOnExiting()
	{
		if(!exited)
		{
			exited = true;
			PlayerPrefs.SetInt("FTUE_replay", 1);
			AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionExitInfo, getPlayCount() ,onGameScreen());
			AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionExitInfo, wasAdShowing() ,"Ad_was_up");
			AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionCumulative, getAverageScore() ,"Average_score");
			AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionCumulative, getHighScore() ,"Total_high_score");
			AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionCumulative, getWeeklyScore() ,"Weekly_high_score");
			AnalyticsManager.instance.send(sessionEnd, bucketName(), sessionInfo, getGamesStarted() ,"Games_started");
		}
	}
	
	private int getConnectCount()
	{
		return PlayerData.instance ? PlayerData.instance.FacebookConnectCount : 0;  
	}
	
	private int getThisScore()
	{
		
		return SpectrumGlobalRules.instance ? SpectrumGlobalRules.instance.lastScore : 0;  
	}
	
	/// <summary>
	/// Sends four events under the same category pair, with cat3 naming the button that caused the
	/// send. Nothing is sent when there is no analytics instance.
	/// </summary>
	public void sendFBAnalytics(string cat3)
	{
		if(AnalyticsManager.instance)
		{
			AnalyticsManager.instance.send(fbConnect, fbConnectContext , cat3, getAverageScore() ,"Average_Score");
			AnalyticsManager.instance.send(fbConnect, fbConnectContext , cat3, getHighScore() ,"High_Score");
			AnalyticsManager.instance.send(fbConnect, fbConnectContext , cat3, getGamesStarted() ,"Games_Played");
			AnalyticsManager.instance.send(fbConnect, fbConnectContext , cat3, getConnectCount() ,"Previous_Connects");
		}
	}
	
	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			saveOnExiting();
		}
		else //when re-entering
		{
			exited = false;
		}
	}
	
	/// <summary>
	/// Hooked to the Facebook session-opened event in Awake. A player with zero plays is counted as
	/// having played once here, so the FTUE_Button event is sent only for that first-play login.
	/// </summary>
	private void OnFacebookLogin()
	{
		AwardLoginBonus();
		
		if(PlayerData.instance && PlayerData.instance.playCount == 0)
		{
			PlayerData.instance.playCount++;
			sendFBAnalytics("FTUE_Button");
		}
		
		// When the login happens on either completion screen, the share button's press handler is
		// run straight away.
		if (flowManager.currentPanelName == "Completion Screen" || flowManager.currentPanelName == "Lives Completion Screen") {
			if (FBShareButton.instance) {
				FBShareButton.instance.OnButtonPressed();
			}
		}
	}
	
	/// <summary>
	/// Coins are added only while hasFacebookConnected is false, and setting it true afterwards
	/// makes the bonus one-time. justGotFacebookBonus then stops tryShowingAds from showing an ad.
	/// </summary>
	private void AwardLoginBonus()
	{
		if(!PlayerData.instance.hasFacebookConnected)
		{
			PlayerData.instance.addCoins(loginBonus);
			justGotFacebookBonus = true;
			if(AnalyticsManager.instance)
			{
				AnalyticsManager.category1 = "social";
				AnalyticsManager.category2 = "facebook";
				AnalyticsManager.eventValue = loginBonus;
				AnalyticsManager.instance.logEvent("login_bonus");
			}
		}
		
		PlayerData.instance.hasFacebookConnected = true;
	}
	
	private bool lastLoginState;
	void Start()
	{
		FontManager.UnloadUnusedFontResources();
		
		// Baseline for Update, which reruns DetermineFlow when the login state changes.
		lastLoginState = FacebookTournament.isFacebookConnected;
		
		// ensure that the time scale is set back to 1.0 as it can get switched out by an ad
		Time.timeScale = 1.0f;
		App.startButtonPressed = false;
		
		// CODE TO SHOW AD ON MAIN STARTUP
		if(PlayerData.instance.isFirstMainMenuLoad)
		{
			// The first main-menu load tries to show an ad; later loads only preload one.
			tryShowingAds();
		}
		else // precache an ad
		{
			MMAdManager.PreloadAd();
		}
		
		// Stored volumes default to 0.9 when no value is saved.
		AudioManager.SetMusicVolume(PlayerPrefs.GetFloat("MusicVolume", 0.9f));
		AudioManager.SetFxVolume(PlayerPrefs.GetFloat("FxVolume", 0.9f));		
		
		AudioManager.PlayMusic("main_menu", AudioManager.GetMusicVolume(), 0f, 0f);
		
		if (RemoteConfig.instance) {
			RemoteConfig.instance.CheckForNewConfig();
		}
		
		LoginManager.instance.Sync();
		
		// this fixes a bug that would cause the achievement to exist in both the achievements and claimed achievments list
		AchievementSystem.instance.reset();
		
		missionScreen.refresh();
	}
	
	public static int loginBonus = 7500;
	DailyCoinRewardsSystem dailycoins;
	
	bool justGotFacebookBonus = false;
	/// <summary>
	/// Converts every remaining life into 2500 coins (3 lives give 7500), shows a popup and zeroes
	/// lives. It returns false, with no popup, when lives is 0 or less.
	/// </summary>
	public bool DoLivesConversion()
	{
		if(PlayerData.instance != null && PlayerData.instance.lives > 0)
		{
			int coinBonus = PlayerData.instance.lives*2500;
			
			string livesConversionInfo = "NO MORE LIVES! Your lives balance of " + PlayerData.instance.lives 
				+ " lives was converted into " + coinBonus + " coins!";
			oneButtonPopup.displayWithMessageAndPosition(livesConversionInfo, new Vector3(0f, 0f, -50f));
			
			PlayerData.instance.addCoins(coinBonus);
			
			PlayerData.instance.lives = 0;
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns true only when the popup was shown, after saving the unlocked boost count.
	/// </summary>
	public bool CheckForUnlockedBoosts()
	{
		if(BoostManager.instance.HasUnlockedNewBoosts()) {

			string boostUnlockedInfo = "BOOST UNLOCKED! You unlocked a new boost with your high score of " 
				+ FacebookHighscores.allTimeHighScore.ToString("n0") + " points!";
			
			oneButtonPopup.displayWithMessageAndPosition(boostUnlockedInfo, new Vector3(0f, 0f, -50f));
			
			BoostManager.instance.SaveLastUnlockedBoostCount();
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns without an ad after a fresh Facebook bonus, when main-menu ads are off, or for a new
	/// user when first-load ads are off. Otherwise it shows an ad at once if one is ready, or
	/// subscribes and preloads.
	/// </summary>
	void tryShowingAds()
	{
		// check for special case where user just got a facebook bonus from login
		if(justGotFacebookBonus)
		{
			return;
		}
		
		if(!MMAdManager.showAdsOnMainMenuStart)
			return;
		
		if(!MMAdManager.showAdsOnFirstLoad && flowManager.currentFlow == FlowManagerFlows.NewUser)
			return;
		
		if(MMAdManager.isAdPreloaded)
		{
			onAdPreloaded();
		}
		else
		{
			MMAdManager.onAdPreloaded += onAdPreloaded;
			MMAdManager.PreloadAd();
		}
	}
	
	void onAdPreloaded()
	{
		Debug.Log("MainMenuManager::onAdPreloaded");
		// Unsubscribes itself so one preload leads to at most one show. The ad is skipped once the
		// user is marked as in game, which OnStartPressed does.
		MMAdManager.onAdPreloaded -= onAdPreloaded;
		
		if(ApplicationState.currentUserLocationInApplication != userAppLocation.kUserIn_Game)
			MMAdManager.ShowAd();
	}
	
	void onTutorialButtonPressed()
	{
		LoadGameMode(SpectrumMode.Tutorial);
		OnStartPressed();
	}
	
	void onAdvancedTutorialButtonPressed()
	{
		LoadGameMode(SpectrumMode.AdvancedTutorial);
		OnStartPressed();
	}
	
	public void onFaceBookButtonPressed()
	{
		Debug.Log("MainMenuManager::onFaceBookButtonPressed");
		
		if(FacebookTournament.isFacebookConnected)
		{
			flowManager.setFlow(FlowManagerFlows.FacebookUser);
			Debug.Log ("Now facebook connected");
		}
		else
		{
			Debug.Log("MainMenuManager::onFaceBookButtonPressed is now logging in");
			FacebookFacade.instance.LoginWithReadPermissions();
		}
		
		sendFBAnalytics("PlayWithFriends_Button");
	}
	
	/// <summary>
	/// Buttons are dispatched by their GameObject name, so a renamed button falls to the default
	/// case and does nothing.
	/// </summary>
	void OnButtonPressed(AutoSpriteControlBase button)
	{
		OnButtonPressed(button.name);
	}
	
	void OnButtonPressed(string buttonName)
	{
		AudioManager.Play("ui_click");
		
		switch(buttonName)
		{
		case "Tutorial":
		case "Tutorial Button":
			onTutorialButtonPressed();
			break;
		case "Advanced Tutorial Button":
			onAdvancedTutorialButtonPressed();
			break;
		case "Home Button":
			flowManager.equipScreenPanel.gameObject.transform.position = new Vector3(-500f, 0f, 0f);
			break;
		case "Arcade":
		case "Play Button":
			LoadGameMode(SpectrumMode.Arcade);
			OnStartPressed();
			break;
			
		case "Tell-a-Friend Button":
		string alertTitle1 = Translations.Xlat ("sharepop");
		string alertBody1 = Translations.Xlat ("howwould");
		string emailString = "E-Mail";
		string smsString = "SMS";
		
		// The two button labels come back through the alert event to OnAlertButtonClicked, whose
		// cases must match these exact strings.
		EtceteraAndroid.showAlert(alertTitle1, alertBody1, emailString, smsString);
			break;
		case "More Games":
		case "More Games Button":
			// The target comes from remote config. Any value other than the one empty case sends
			// the more_games content request.
			string target = RemoteConfig.config.GetProperties("ad_controller").GetString("moregames_target", "playhaven");
			switch (target) {
				case "chartboost":
				break;
				case "playhaven":
				default:
					Debug.Log("Showing Playhaven MoreGames");
					Upsight.sendContentRequest("more_games", true, true, null);
				break;
			}
			break;
		case "Facebook":
		case "Facebook Button":
			onFaceBookButtonPressed();
			break;
		case "FB Invite Button":
			InviteFacebookFriends();
			break;
		case "Help Button":
		default:
			break;
		}
	}
	
	private void InviteFacebookFriends()
	{
		TellAFriendMessage message = new TellAFriendMessage();
		message.body = Translations.Xlat("implaying");
	
		TellAFriend.sendMessage(TellAFriendMethods.FacebookMessage, message);
	}
	
	/// <summary>
	/// App.startButtonPressed is set on every call. The _startPressed guard lets only the first
	/// call stop coroutines, count the play, log analytics and schedule the Match scene.
	/// </summary>
	public void OnStartPressed()
	{
		App.startButtonPressed = true;
		if(_startPressed) return;
		_startPressed = true;
		
		if (RemoteConfig.instance) {
			RemoteConfig.instance.StopAllCoroutines();
		}
		
		if (AskForReview.instance) {
			AskForReview.instance.MyOnDestroy(); 
		}
		
		if (FacebookTournament.instance) {
			FacebookTournament.instance.StopAllCoroutines();
		}
		
		PlayerData.instance.playCount++;
		
		int boostCost = 0;
		
		//message count
		int boostAmountCount = 0;
		
		if(AnalyticsManager.instance)
		{
			Dictionary<string,string> paramTransactionCurrencyPair = new Dictionary<string,string>();
			paramTransactionCurrencyPair.Add("UGDID", UniqueDeviceIdentifier.instance.globalDeviceIdentifier); //global device identifier
			
			AnalyticsManager.category1 = "spend";
			AnalyticsManager.category2 = "boosts";
			AnalyticsManager.category3 = "bundled";
			AnalyticsManager.eventValue = boostCost;
			
			AnalyticsManager.instance.logEventWithParameters("total_cost", paramTransactionCurrencyPair);
		}
		
		if(AnalyticsManager.instance)
		{
			Dictionary<string,string> paramTransactionCurrencyPair = new Dictionary<string,string>();
			paramTransactionCurrencyPair.Add("UGDID", UniqueDeviceIdentifier.instance.globalDeviceIdentifier); //global device identifier
			
			AnalyticsManager.category1 = "spend";
			AnalyticsManager.category2 = "boosts";
			AnalyticsManager.category3 = "bundled";
			AnalyticsManager.eventValue = boostAmountCount;
			
			AnalyticsManager.instance.logEventWithParameters("armed_"+boostAmountCount, paramTransactionCurrencyPair);
		}
		
		BoostManager.instance.SaveLastUnlockedBoostCount();
		// Marks the user as in game before the delayed load, which also stops onAdPreloaded from
		// showing an ad during the fade.
		ApplicationState.currentUserLocationInApplication = userAppLocation.kUserIn_Game;
		LoadScene("Match");
	}
	
	/// <summary>
	/// Handles the Tell-a-Friend alert; any label other than E-Mail or SMS sends nothing.
	/// </summary>
	void OnAlertButtonClicked(string button)
	{
		TellAFriendMessage message = new TellAFriendMessage();
		message.subject = Translations.Xlat("implaying");
		message.body = Translations.Xlat("haveyouheard");
		
		switch(button)
		{
		case "E-Mail":
			TellAFriend.sendMessage(TellAFriendMethods.EMail, message);
			break;
		case "SMS":
			TellAFriend.sendMessage(TellAFriendMethods.SMS, message);
			break;
		}
		
	}
	
	/// <summary>
	/// Each language handler sets the language and then reloads the main menu through ReloadScene.
	/// </summary>
	public void OnEnglish()
	{
		Translations.Language = LanguageId.en;
		ReloadScene();
	}
	
	public void OnFrench()
	{
		Translations.Language = LanguageId.fr;
		ReloadScene();
	}	

	public void OnGerman()
	{
		Translations.Language = LanguageId.de;
		ReloadScene();
	}
	
	public void OnItalian()
	{
		Translations.Language = LanguageId.it;
		ReloadScene();
	}	
	
	public void OnSpanish()
	{
		Translations.Language = LanguageId.es;
		ReloadScene();
	}
	
	public void OnRussian()
	{
		Translations.Language = LanguageId.ru;
		ReloadScene();
	}
	
	public void OnChinese()
	{
		Translations.Language = LanguageId.cn;
		ReloadScene();
	}
	
	public void OnJapanese()
	{
		Translations.Language = LanguageId.jp;
		ReloadScene();
	}
	
	public void OnPortugese()
	{
		Translations.Language = LanguageId.pt;
		ReloadScene();
	}
	
	public void OnKorean()
	{
		Translations.Language = LanguageId.kp;
		ReloadScene();
	}
	
	public void OnThai()
	{
		Translations.Language = LanguageId.th;
		ReloadScene();
	}
	
	public void OnIndonesian()
	{
		Translations.Language = LanguageId.id;
		ReloadScene();
	}
	
	public void OnKlingon()
	{
		Translations.Language = LanguageId.kl;
		ReloadScene();
	}
	
	/// <summary>
	/// Schedules rather than loads: Update does the load once Time.time reaches _loadAt.
	/// </summary>
	private void LoadScene(string sceneName)
	{
		AudioManager.StopAll(1f);
		_loadScene = sceneName;
		_loadAt = Time.time + loadIn;
	}
	
	/// <summary>
	/// Rereads config, resets achievements and loads fonts for the new language before scheduling
	/// the main menu again.
	/// </summary>
	private void ReloadScene()
	{
		RemoteConfig.instance.ReadConfig();
		
		// this fixes a bug that would cause the achievement to exist in both the achievements and claimed achievments list
		AchievementSystem.instance.reset();
		
		FontManager.LoadCurrentFontResources();
		
		LoadScene("Main Menu");
	}
	
	void Update()
	{
		//if we do our facebook login and restart main menu, refresh the panel
		if (lastLoginState != FacebookTournament.isFacebookConnected) {
			lastLoginState = FacebookTournament.isFacebookConnected;
			DetermineFlow();
			
			facebookTournament.reStart();
		}
		
		if(_loadAt > 0f)
		{
			// Lerp clamps its weight to 0..1. With loadIn = 1 the weight rises from 0 at LoadScene
			// to 1 at _loadAt, so the overlay goes from clear to black.
			Color overlayColor = Color.Lerp(Color.clear, Color.black, loadIn-(_loadAt-Time.time));
			fadeToBlack.SetColors(new Color[] {overlayColor});
			
			if(Time.time >= _loadAt)
			{
				// Cleared before loading so that the level loads only once.
				_loadAt = 0f;
				Application.LoadLevel(_loadScene);
			}
		}
	}
	
	private void LoadGameMode(SpectrumMode mode)
	{
		PlayerData.instance.SetGameMode(mode);
	}
}
