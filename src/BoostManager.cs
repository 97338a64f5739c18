/*
 * Runs the pre-game boost screen, where the player equips boosts into a limited set of slots and
 * pays for them when play starts. Awake builds a type-keyed table of boosts, and Start makes one
 * list cell and one icon per boost, then restores the slots saved by the last Play. Selecting a
 * boost goes through UserSelectedListSlot to ArmBoost or UnequipBoost, which move that boost's
 * icon between its list cell and a slot and copy the slot total into totalCost. Play sets a
 * one-way lock that blocks any later equip or unequip, saves the slots and charges the coins. The
 * same screen also offers a single uber boost through a popup and serves IAP deal popups.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BoostManager : MonoBehaviour, GameScreen 
{
	public event Action<string> updateCoinsDisplay;
	
	public FlowManager flowManager;
	public MainMenuManager mainMenuManager;
	public UIPanelManager panelManagerObject;
	public BoostIconTextureHelper boostIconTextureHelper;
	public SpriteText totalText;
	public UIScrollList itemScrollList;
	public GameObject boostListItemPrefab;
	public GameObject boostIconPrefab;
	public UberBoostPopupScreen uberBoostScreen;
	/// <summary>
	/// Tracks the uber boost's price and whether it may appear. The popup reads from it, and
	/// pushData persists it after each change.
	/// </summary>
	private UberBoostPopupSystem uberBoostSystem;
	public MissionAchievementScreenManager missionScreen;
	
	// slots are tagged with prefix in Persistence
	private const string boostSlotPrefix = "boostSlot";
	
	// key (BoostTypes) => value(Boost)
	private Dictionary<BoostTypes, Boost> boostItems;
	
	// key(BoostTypes) => value(ScreenManager, 2D icon manager)
	private Dictionary<BoostTypes, BoostScreenBoostIcon> boostIcons;
	
	// key(BoostTypes) => value(UIListItem in scrollview)
	private Dictionary<BoostTypes, BoostTableCell> tableCells;
	
	public ActiveBoostsManager activeBoostsManager;
	
	// reference to the iap screen passed in game
	public SuggestIAPScreen _suggestIAPScreen;
	public EZUIPanel storePanel;
	public EZUIPanel ourPanel;
	
	public MMPopup boostUsePopup;
	
	private static BoostManager _instance;
	
	private IAPSpecialOfferSystem iapSpecialOffers;
	
	public Color notEnoughCoinsColor = Color.red;
	
	/// <summary>
	/// The coin and cost figures currently on screen. Every frame they ease toward the real values.
	/// </summary>
	private float _lerpCoins;
	private float _lerpCost;
	
	private int _totalCost;
	private int _coinsSpent = 0;
	
	private bool _disableAudio;
	// set once the user has decided they are ready to play,
	// to stop any further changes to the equipped boosts
	private bool _locked;
	private Color originalCostColor;
	
	public float coinsUpdateSpeed = 5f;

	
	/// <summary>
	/// Runs before Start. boostItems must be filled here, and the cost colour captured, because the
	/// totalCost setter called in Start relies on both. Any boost type that appears twice in the
	/// global rules makes Dictionary.Add throw.
	/// </summary>
	void Awake() {
		_instance = this;
		
		iapSpecialOffers = new IAPSpecialOfferSystem();
		
		_locked = false;
		_lerpCoins = 0f;
		_lerpCost = 0f;
		
		List<Boost> boosts = new List<Boost>(SpectrumGlobalRules.instance.boosts);
		boostItems = new Dictionary<BoostTypes, Boost>(boosts.Count);
		
		foreach (Boost boost in boosts){
			boost.InitializePrefab();
			boostItems.Add(boost.type, boost);
		}
		
		boostIcons = new Dictionary<BoostTypes, BoostScreenBoostIcon>(boosts.Count);
		tableCells = new Dictionary<BoostTypes, BoostTableCell>(boosts.Count);
		
		uberBoostSystem = new UberBoostPopupSystem();
		uberBoostScreen.initialize(uberBoostSystem.priceDescriptionForCurrentPrice(),
									uberBoostSystem.activeCalculator());
		uberBoostScreen.toggleAffordable(PlayerData.instance.coins >= uberBoostSystem.currentPrice());
		
		uberBoostScreen.claimUberBoost += UserClaimedUberBoost;
		uberBoostScreen.passUberBoost += UserPassedUberBoost;
		uberBoostScreen.getMoreCoins += UserRequestedGetCoins;
		
		StoreManager.instance.userPurchasedItem += UserPurchasedItem;
		
		// This keeps the inspector colour, so the totalCost setter can switch back to it after
		// showing notEnoughCoinsColor.
		originalCostColor = totalText.color;
	
		// The slots start empty. Saved boosts are armed later by LoadLastUsedBoosts.
		activeBoostsManager.Initialize(new List<Boost>(), false, this);
		
		
		ourPanel.AddTempTransitionDelegate(TransitionCompleteDelegate);
	}

	/// <summary>
	/// The order matters: LoadBoostsForSale must create the icons before LoadLastUsedBoosts looks
	/// them up in boostIcons and moves them into slots.
	/// </summary>
	void Start () {
		// set initial total
		totalCost = 0;
		_coinsSpent = 0;
		
		UpdateCoins();
		
		LoadBoostsForSale();
			
		LoadLastUsedBoosts();
		
		if (missionScreen == null) {
			missionScreen = GetComponent<MissionAchievementScreenManager>();
		}
	}
	
	/// <summary>
	/// Runs once the panel transition ends. If the active calculator allows it, the uber popup is
	/// shown; if not, its chance of appearing is raised for next time. In both cases the state is
	/// persisted.
	/// </summary>
	void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition)
	{
		if(uberBoostSystem.activeCalculator().canAppear()) {
			ShowUberBoostPanel();
		} else {
			uberBoostSystem.activeCalculator().incrementAppearancePossibility();
		}
		uberBoostSystem.pushData();
	}

	// Serves special IAP offers once the user is online and has played more than once
	public void CheckDealPopups( bool forceShow = false )
	{
		if (!SpectrumGlobalRules.instance.firstTimeUser &&
			Device.isInternetCapable() &&
			PlayerData.instance.playCount > 1)
		{
			iapSpecialOffers.checkAndServe(new Vector3(0f, 0f, -100f), forceShow);
		}
	}
	
	/// <summary>
	/// Boosts that are already in use stay equipped, because UnequipBoost refuses them. Once the
	/// screen is locked, nothing changes.
	/// </summary>
	public void ClearSlots () {
		List<BoostTypes> drawn = activeBoostsManager.GetActiveBoosts();
		
		foreach(BoostTypes type in drawn){
			UnequipBoost(boostItems[type]);
		}
	}
	
	// Only includes boosts that are unlocked
	public int GetCurrentUnlockedBoostsCount(){
		int _currentUnlockedBoost = 0;
		foreach (KeyValuePair<BoostTypes, Boost> kvp in boostItems) {
		   if(kvp.Value.isLocked == false){
				_currentUnlockedBoost += 1;
		   }
		}
		return _currentUnlockedBoost;
	}
	
	// Gets count of lastTimeUnLocked boosts (stored in PlayerPrefs)
	public int GetLastUnlockedBoostCount(){
		if(PlayerPrefs.HasKey("lastUnlockedBoostCount")){
			return PlayerPrefs.GetInt("lastUnlockedBoostCount");
		}
		return 0;
	}
	
	// Saves count of boosts that are last time unlocked. (stored in PlayerPrefs)
	public void SaveLastUnlockedBoostCount(){
		PlayerPrefs.SetInt("lastUnlockedBoostCount", BoostManager.instance.GetCurrentUnlockedBoostsCount());
		PlayerPrefs.Save();
	}
	
	// Checks if new boosts are available by comparing with the last unlocked boost count
	public bool HasUnlockedNewBoosts(){
		if (GetLastUnlockedBoostCount() <= 0)
			return false;
		return GetCurrentUnlockedBoostsCount() > GetLastUnlockedBoostCount();
	}
	
	/// <summary>
	/// The _locked latch makes this run only once. Each slot's type is saved by its enum name, and
	/// coins are taken only in game modes whose enum value is below PRACBROKEN. After that, every
	/// active boost records a use and is marked equipped, and the game is started.
	/// </summary>
	public void Play()
	{
		if(_locked) {
			return;
		}
		
		_locked = true;
		
		// clear existing saved slots
		foreach(var kvp in boostItems){
			kvp.Value.equipped = false;
		}
		for(int a=0; a < activeBoostsManager.slots.Length; a++){
			BoostTypes boostType = activeBoostsManager.slots[a].type;
			// Adding string.Empty turns the enum into its name, which is the form GetBoostByName
			// parses back.
			Persistence.SetString(boostSlotPrefix + a, boostType + string.Empty);
		}
		
		if(PlayerData.instance.GetGameMode() < SpectrumMode.PRACBROKEN) {
			activeBoostsManager.DecrementBoostUseDisplays();
			PlayerData.instance.subtractCoins(activeBoostsManager.totalCost);
			
			_coinsSpent += totalCost;
			SendAnalytics("spend", "boost_screen", string.Empty, _coinsSpent.ToString());
		}
		
		Persistence.Save();
		
		// count usage of each active boost
		List<BoostTypes> aBoosts = activeBoostsManager.GetActiveBoosts();
		
		foreach(BoostTypes boostType in aBoosts) {
			Boost boost = boostItems[boostType];
			SendAnalytics("game", "boosts", "used", boost.title);
			boost.UseBoost();
			boost.equipped = true;
		}
		
		mainMenuManager.OnStartPressed();
	}
	
	/// <summary>
	/// When the cost is above the player's coins, the IAP screen is shown with the shortfall. For
	/// example, a cost of 900 with 600 coins asks for 300.
	/// </summary>
	public void OnPlayButtonPressed()
	{
		if(_locked) {
			return;
		}
		
		if(totalCost > currentCoins) {
			SendAnalytics("ui", "boosts", "not_enough", "show_iaps_no_coins");
			
			int coinsNeeded = totalCost - currentCoins; 
			_suggestIAPScreen.ShowForCoinDiff(coinsNeeded);
		}
		else {	
			Play();
		}
	}
	
	void Update () 
	{
		UpdateCoins();
		UpdateCost();
	}
	
	/// <summary>
	/// The new-user path arms only the remote-config starting boost, and only when no slot was ever
	/// saved. Every other path reads saved slots 0 to 2. It skips names that do not parse, skips
	/// locked boosts that are not in use, and skips duplicates. _disableAudio is set for the whole
	/// restore, because AttemptEquipBoost and UnequipBoost check it before playing their sounds.
	/// </summary>
	void LoadLastUsedBoosts () {
		_disableAudio = true;
		
		if((PlayerData.instance.playCount <= 1 || flowManager.currentFlow == FlowManagerFlows.NewUser) && !userHadBoostsEquipped) {
			ArmBoostOfType(RemoteConfig.config.GetProperties("options").GetString("starting-boost","START_LONG_CHAINS"));
			
		} else {
			
			// draw up to three last used boosts
			List<BoostTypes> drawn = new List<BoostTypes>();
			for(int i=0; i < 3; i++){
				
				Boost lastUsedBoost = GetBoostByName(Persistence.GetString(boostSlotPrefix + i, string.Empty));
				if (lastUsedBoost == null)
					continue;
				if(!lastUsedBoost.inUse && lastUsedBoost.isLocked)
					continue;
				
				if (!drawn.Contains(lastUsedBoost.type)){
					ArmBoost(lastUsedBoost);
					drawn.Add(lastUsedBoost.type);
				}
			}
		}
		
		_disableAudio = false;
	}
	
	private void ArmBoostOfType (string type){
		ArmBoostOfType(GetBoostType(type));
	}
	
	/// <summary>
	/// Types with no entry in boostItems are ignored, which includes NULL from a name that did not
	/// parse.
	/// </summary>
	private void ArmBoostOfType (BoostTypes type)
	{
		if(!boostItems.ContainsKey(type)){
			return;
		}
		
		ArmBoost( boostItems[type] );
	}
	
	/// <summary>
	/// This does not check for a free slot: it takes the slot that AddToFirstAvailableSlot returns.
	/// The same icon object is reparented from its list cell into that slot, and it is drawn at 1.1
	/// scale, against 0.9 in the list.
	/// </summary>
	private void ArmBoost (Boost boost)
	{
		SelectedBoostSlot slot = activeBoostsManager.AddToFirstAvailableSlot(boost);
		
		BoostScreenBoostIcon icon = boostIcons[boost.type];
		
		icon.equipped = true;
		icon.transform.parent = slot.button.transform; // move to slot container
		icon.transform.localPosition = new Vector3(0f, 0f, -1f);
		icon.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		
		totalCost = activeBoostsManager.totalCost;
	}
	
	/// <summary>
	/// Builds one scroll-list cell and one icon per boost, each keyed by boost type. The icon
	/// starts as a child of the cell's button until ArmBoost moves it.
	/// </summary>
	void LoadBoostsForSale()
	{
		foreach(var kvp in boostItems) {
			Boost boost = kvp.Value;
			
			// b/c we're not using an intantiater we've got to cast the instantiated object to a GameObject
			GameObject obj = Instantiate(boostListItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			BoostTableCell tableCell = obj.GetComponent<BoostTableCell>();
		
			tableCell.initialize(boost);
			tableCell.userSelectedInactiveSlot += UserSelectedListSlot;
		
			UIListItemContainer cont = obj.GetComponent<UIListItemContainer>();
			itemScrollList.AddItem(cont);
			
			tableCells.Add(boost.type, tableCell);
			
			GameObject iconObj = Instantiate(boostIconPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			
			BoostScreenBoostIcon icon = iconObj.GetComponent<BoostScreenBoostIcon>();
			icon.boost = boost;
			icon.icon.renderer.material.mainTexture = boostIconTextureHelper.getTextureForBoostTypes(boost.type);
			icon.equipped = false;
			
			icon.transform.parent = tableCell.button.transform;
			icon.transform.localPosition = new Vector3(0f, 0f, -1f);
			icon.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);							
			
			boostIcons.Add(boost.type, icon);
		}
	}
	
	/// <summary>
	/// The string must exactly match a declared enum name. Null input, and names that are not
	/// declared, return BoostTypes.NULL.
	/// </summary>
	public BoostTypes GetBoostType ( string type ) {
		if( type != null && Enum.IsDefined(typeof(BoostTypes),type) ){
			return (BoostTypes)Enum.Parse(typeof(BoostTypes),type);
		}
		return BoostTypes.NULL;
	}
	
	/// <summary>
	/// Returns null for NULL, including the name "NULL" itself. A declared type that has no entry
	/// in boostItems makes the indexer throw KeyNotFoundException.
	/// </summary>
	public Boost GetBoostByName(string boostTypeName) {
		BoostTypes type = GetBoostType(boostTypeName);
		return type == BoostTypes.NULL ? null : boostItems[type];
	}
	
	public void AttemptEquipBoost (Boost boost)
	{
		if(_locked) {
			return;
		}
		
		if (!_disableAudio) 
			AudioManager.Play("ui_armed");
		
		ArmBoostOfType(boost.type);
	}
	
	/// <summary>
	/// A boost that is in use cannot be removed. Instead, a popup shows its used count in place of
	/// {n}. In every other case the boost leaves its slot, and its icon goes back to the list cell
	/// at list scale.
	/// </summary>
	public void UnequipBoost (Boost boost)
	{
		if(_locked) {
			return;
		}
		
		if(boost.inUse){
			string str = Translations.Xlat("alreadypurchased");
			str = str.Replace("{n}", boost.usedCount.ToString());
			boostUsePopup.displayWithMessageAndPosition(str, new Vector3(0f,0f,-50f));
			return;
		}
		
		if (!_disableAudio) 
			AudioManager.Play("ui_disarmed");
		
		boost.equipped = false;
		
		activeBoostsManager.ClearBoost(boost.type);
		
		BoostTableCell cell = tableCells[boost.type];
		BoostScreenBoostIcon icon = boostIcons[boost.type];
		
		icon.equipped = false;
		icon.transform.parent = cell.button.transform; // move back to store
		icon.transform.localPosition = new Vector3(0f, 0f, -1f);
		icon.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

		totalCost = activeBoostsManager.totalCost;
	}
	
	/// <summary>
	/// Handles a tap on a list cell. A locked boost shows its required score and the all-time high
	/// score, both formatted with thousands separators. A boost that is already active gets
	/// unequipped. An inactive boost gets equipped only while a slot is free; with no free slot,
	/// the tap does nothing.
	/// </summary>
	public void UserSelectedListSlot (BoostTypes type) {
				
		// check lock
		Boost toggleBoost = boostItems[type];
		
		if(toggleBoost.isLocked) {
			
			string str = Translations.Xlat("boostLocked");
			str = str.Replace("{goal_score}", toggleBoost.unlockHighScore.ToString("n0"));
			str = str.Replace("{my_score}", FacebookHighscores.allTimeHighScore.ToString("n0"));
			boostUsePopup.displayWithMessageAndPosition(str, new Vector3(0f, 0f, -50f));
			
			return;
		}
		else if(activeBoostsManager.IsBoostActive(type)){
			UnequipBoost(toggleBoost);
		} else if (activeBoostsManager.slotAvailable){
			AttemptEquipBoost(toggleBoost);
		}
	}
	
	public void UserSelectedActiveSlot (BoostTypes type) {
		UnequipBoost(boostItems[type]);
	}
	
	/// <summary>
	/// Each frame covers a fraction of the remaining gap, equal to smoothDeltaTime times
	/// coinsUpdateSpeed. At speed 5 and 0.02 s per frame, the shown cost goes from 0 toward 1000 as
	/// 100, then 190, and so on.
	/// </summary>
	void UpdateCost()
	{
		_lerpCost = Mathf.Lerp(_lerpCost, totalCost, Time.smoothDeltaTime * coinsUpdateSpeed);
		totalText.Text = _lerpCost.ToString("n0");
	}

	void UpdateCoins()
	{
		// The displayed coin value only advances while something subscribes to updateCoinsDisplay.
		if (updateCoinsDisplay != null) {
			_lerpCoins = Mathf.Lerp(_lerpCoins, currentCoins, Time.smoothDeltaTime * coinsUpdateSpeed);
			updateCoinsDisplay(_lerpCoins.ToString("n0"));
		}
	}
	
	public int totalCost { 
		get {
			return _totalCost;
		}
		
		// Every assignment also recolours the total against the player's current coins, so the
		// warning colour only updates when the cost is set.
		set {
			_totalCost = value;
			
			if(_totalCost > currentCoins) {
				totalText.color = notEnoughCoinsColor;
			} else {
				totalText.color = originalCostColor;
			}
		}
	}
	
	/// <summary>
	/// Checks the same three keys that LoadLastUsedBoosts reads. Any non-empty stored string
	/// counts, whether or not it names a boost.
	/// </summary>
	bool userHadBoostsEquipped {
		get {
			for(int i=0; i < 3; i++){
				string savedBoost = Persistence.GetString(boostSlotPrefix + i, string.Empty);
				if(savedBoost != string.Empty) {
					return true;
				}
			}
			return false;
		}
	}
	
	int currentCoins {
		get {
			return PlayerData.instance.coins;
		}
	}
	
	public int numBoostsEquipped {
		get {
			return activeBoostsManager.slotsUsed;
		}
	}
	
	public bool isLocked {
		get { 
			return _locked;
		}
	}
	
	/// <summary>
	/// Awake normally sets this. If it runs earlier, the getter falls back to searching the scene.
	/// </summary>
	static public BoostManager instance {
		get { 
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(BoostManager)) as BoostManager;
			}
			
			return _instance;
		}
	}
	
	void UserPurchasedItem() {
		uberBoostScreen.toggleAffordable(PlayerData.instance.coins >= uberBoostSystem.currentPrice());
	}
	
	/// <summary>
	/// Showing and hiding only move the popup, to 0 or to -1000 on x and y. userPressedEscape
	/// treats a y of 0 as visible.
	/// </summary>
	void ShowUberBoostPanel() {
		Vector3 position = uberBoostScreen.transform.localPosition;
		position.x = position.y = 0.0f;
		uberBoostScreen.transform.localPosition = position;
	}
	
	void HideUberBoostPanel() {
		Vector3 position = uberBoostScreen.transform.localPosition;
		position.x = position.y = -1000.0f;
		uberBoostScreen.transform.localPosition = position;
	}
	
	void ActivateUberBoost(UberBoostType type)
	{
		switch(type) {
		case UberBoostType.UBERBOOST_CHAINBOMBS: 
			SpectrumGlobalRules.instance.activeUberBomb = true;
			break;
		
		case UberBoostType.UBERBOOST_FIREORANGE:
			SpectrumGlobalRules.instance.activeFireFruit = true;
			break;
		
		case UberBoostType.UBERBOOST_MEGABOMB:
			SpectrumGlobalRules.instance.activeMegaBomb = true;
			break;
		
		case UberBoostType.UBERBOOST_UBERCHAINS:
			SpectrumGlobalRules.instance.activeRainbowChains = true;
			break;
		}
	}
	
	/// <summary>
	/// The price is captured before incrementPrice, so the analytics event reports what was
	/// actually charged. The popup then shows the raised price.
	/// </summary>
	void UserClaimedUberBoost() {
		int cost = uberBoostSystem.currentPrice();
		PlayerData.instance.subtractCoins(uberBoostSystem.currentPrice());
		
		HideUberBoostPanel();
		ActivateUberBoost(uberBoostSystem.activeCalculator().boostType);
		
		string str = Translations.Xlat("isactive");
		str = str.Replace("{ultraboostname}", uberBoostSystem.activeCalculator().name);
		activeBoostsManager.ActivateUltraBoost(str, (Texture2D) uberBoostScreen._boostIcon.renderer.material.mainTexture);
		
		uberBoostSystem.incrementPrice();
		uberBoostSystem.pushData();
		
		// change price and price text
		uberBoostScreen.updateCost(uberBoostSystem.currentPrice(), uberBoostSystem.priceDescriptionForCurrentPrice());
		
		// track purchased
		SendAnalytics("ui", "uber_boosts", uberBoostSystem.activeCalculator().name, "purchased_for_" + cost);
	}
	
	/// <summary>
	/// The analytics event reads the price after reset.
	/// </summary>
	void UserPassedUberBoost() {
		HideUberBoostPanel();
		uberBoostSystem.reset();
		uberBoostSystem.pushData();
		
		// track not-purchased
		SendAnalytics("ui", "uber_boosts", uberBoostSystem.activeCalculator().name, "did_not_purchase_for_" + uberBoostSystem.currentPrice());
	}
	
	void UserRequestedGetCoins() {
		flowManager.pushStoreScreen();
		
		SendAnalytics("ui", "uber_boosts", uberBoostSystem.activeCalculator().name, "requested_coins_to_purchase_for_" + uberBoostSystem.currentPrice());
	}
	
	/// <summary>
	/// The three static category fields are set right before logEvent. When no AnalyticsManager
	/// instance exists, the event is dropped.
	/// </summary>
	void SendAnalytics(string mainCategoryFolder, string categoryFolder, string folder, string eventName) {
		if(AnalyticsManager.instance) {
			AnalyticsManager.category1 = mainCategoryFolder;
			AnalyticsManager.category2 = categoryFolder;
			AnalyticsManager.category3 = folder;
			AnalyticsManager.instance.logEvent(eventName);
		}
	}

	/// <summary>
	/// Closes the topmost visible overlay, in this order: mission screen, IAP suggestion, uber
	/// popup. Only when none of them sits at y 0 does it pop the panel.
	/// </summary>
	public void userPressedEscape()
	{
		if (missionScreen == null) {
			missionScreen = GetComponent<MissionAchievementScreenManager>();
		}
		
		if (missionScreen.transform.localPosition.y == 0) {
			missionScreen.hide();
			return;
		}
		
		if (_suggestIAPScreen.transform.localPosition.y == 0) {
			_suggestIAPScreen.userHitNo();
			return;
		}
		
		if (uberBoostScreen.transform.localPosition.y == 0) {
			HideUberBoostPanel();
			return;
		}
		
		FlowManager.instance.popPanel();
	}

	public void appEnteredForeground()
	{
		CheckDealPopups();
	}

	public void servePanel()
	{
		CheckDealPopups();
	}

	public void unservePanel()
	{
	}
}
