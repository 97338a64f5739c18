/*
 * A pre-game button that buys extra match time in fixed steps, at a price that rises with each
 * purchase, up to a cap. Prices and steps come from remote config, and the time already bought is
 * read back from PlayerData. The number of purchases is rebuilt from that time, so the next price
 * stays consistent. Every frame, the bar, the total time and the texts ease toward their new
 * values.
 */
using UnityEngine;

public class BoostsAddTimeButton : MonoBehaviour {
	public string buttonTextFormat;
	public string costTextFormat;
	
	public EZUIProgressBar extensionProgress;
	public SpriteText costText;
	public SpriteText timeText;
	public SpriteText buttonText;
	
	private float _initialDisplayTime;
	private float _currentDisplayTime;
	private float _currentExtraTime;
	private int _timesIncreased;
	private string testGroup;
	
	public int baseCost = 1500;
	public int linearCostIncrease = 1500;
	public float extraTimeIncrement = 15f;
	public float maxExtraTime = 60f;
	public float updateSpeed = 10f;
	
	void Start () {
		buttonTextFormat = Translations.Xlat("addseconds");
		costTextFormat = Translations.Xlat("cost");
		
		_initialDisplayTime = SpectrumGlobalRules.instance.matchTime;
		_currentDisplayTime = _initialDisplayTime;
		_currentExtraTime = PlayerData.instance.currentExtraGameTime;
		
		UpdateRemoteConfigParams();
		
		// Rebuilds the purchase count from time already bought. For example, 30 seconds at
		// 15-second steps gives 2.
		_timesIncreased = Mathf.RoundToInt(_currentExtraTime / extraTimeIncrement);
		UpdateCostText();
	}
	
	void Update () {
		// Until some time has been bought, the bar and the texts keep their initial state.
		if(_currentExtraTime == 0f) {
			return;
		}
		
		UpdateExtensionProgressBar();
		UpdateTotalTimeText();
		UpdateButtonText();
		UpdateCostText();
	}
	
	public void UpdateRemoteConfigParams() {
		Properties props = RemoteConfig.config.GetProperties("extra_time"); 
		
		testGroup = props.GetString("test_group", "none");
		baseCost = props.GetInt("base_cost", 1500);
		linearCostIncrease = props.GetInt("linear_cost", 1500);
		maxExtraTime = props.GetFloat("max_extra_time", 60f);
		extraTimeIncrement = props.GetFloat("extra_time_increment", 15f);
	}
	
	void OnButtonClick() {
		// Purchases stop once the boost screen is locked by Play.
		if (FlowManager.instance.equipScreen.isLocked) {
			return;
		}
		
		SendAnalyticsEvent("click_add_time");
		AttemptAddTime();
	}
	
	/// <summary>
	/// The cap is checked before the coins, so a maxed button never sends the player to the store.
	/// </summary>
	void AttemptAddTime() {
		if(IsTimeMaxed) {
			SendAnalyticsEvent("click_time_maxed");
			return;
		}
		
		if(extraTimeCost > PlayerData.instance.coins) {
			OnNotEnoughCoins();
			return;
		}
		
		AddTime(extraTimeIncrement);
		PlaySuccessSound();
		_timesIncreased++;
	}
	
	void PlaySuccessSound() {
		// The sound is chosen from the count before this purchase is added. The fourth purchase
		// plays the maxed sounds.
		switch(_timesIncreased) {
		case 0 : 
			AudioManager.Play("streak_7");
			break;
		
		case 1 : 
			AudioManager.Play("streak_8");
			break;
		
		case 2 : 
			AudioManager.Play("streak_9");
			break;
		
		case 3 :
			AudioManager.Play("streak_maxed");
			AudioManager.Play("fruit_wohoo");
			break;
		}
	}
	
	void OnNotEnoughCoins() {
		SendAnalyticsEvent("not_enough_coins");
		FlowManager.instance.pushStoreScreen();
	}
	
	void UpdateCostText() {
		if(IsTimeMaxed) {
			costText.Text = string.Empty;
			return;
		}
		
		costText.Text = costTextFormat.Replace("{amount}", extraTimeCost.ToString("n0"));
		costText.Text = costText.Text.Replace("{qty}", extraTimeCost.ToString("n0"));
	}
	
	void UpdateButtonText() {
		if(IsTimeMaxed) {
			buttonText.Text = Translations.Xlat("timemaxed");
			return;
		}
		
		buttonText.Text = buttonTextFormat.Replace("{amount}", extraTimeIncrement.ToString());
		buttonText.Text = buttonText.Text.Replace("{qty}", extraTimeIncrement.ToString());
	}
	
	void UpdateTotalTimeText()
	{
		// Eases toward match time plus bought time plus 0.5 seconds, then prints it as minutes and
		// two-digit seconds.
		_currentDisplayTime = Mathf.Lerp(_currentDisplayTime, _initialDisplayTime + _currentExtraTime + 0.5f, updateSpeed * Time.smoothDeltaTime);
		TimeHelper.ParsedTimeInterval timer = TimeHelper.ParseTimeInterval(_currentDisplayTime);
		
		timeText.Text = timer.minutes + ":" + timer.seconds.ToString("00");
	}
	
	void UpdateExtensionProgressBar()
	{
		// The target fraction is the bought time over the cap; for example, 30 of 60 fills half
		// the bar.
		extensionProgress.Value = Mathf.Lerp(extensionProgress.Value, _currentExtraTime / maxExtraTime, updateSpeed * Time.smoothDeltaTime);
	}
	
	void AddTime(float amount)
	{
		// This charges the current price, so _timesIncreased has to be raised only after this
		// call, as AttemptAddTime does.
		PlayerData.instance.subtractCoins(extraTimeCost);
		
		_currentExtraTime += amount;
		PlayerData.instance.currentExtraGameTime = _currentExtraTime;
		
		if(IsTimeMaxed) {
			// Clamps the local total to maxExtraTime. The value stored in PlayerData just above is
			// not clamped.
			_currentExtraTime = maxExtraTime;
		}
		
		SendAnalyticsEvent("increased_" + (_timesIncreased + 1) + "_times");
	}
	
	bool IsTimeMaxed {
		get { 
			return _currentExtraTime >= maxExtraTime;
		}
	}
	
	/// <summary>
	/// Rises linearly with each purchase. With the defaults, the third purchase costs 1500 + 2 ×
	/// 1500 = 4500.
	/// </summary>
	int extraTimeCost {
		get { 
			return baseCost + _timesIncreased * linearCostIncrease;
		}
	}
	
	void SendAnalyticsEvent(string eventName) {
		if (AnalyticsManager.instance != null) {
			AnalyticsManager.category1 = "ui";
			AnalyticsManager.category2 = "extraTime";
			AnalyticsManager.category3 = "test_group_" + testGroup;
			AnalyticsManager.instance.logEvent(eventName);
		}
	}
}
