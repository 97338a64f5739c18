using System;
using UnityEngine;
using System.Collections;

public class AskForReview : MonoBehaviour
{
	#region Members

	//  Alert text for the modal
	public string title;
	public string message;
	public string acceptMsg;
	public string laterMsg;
	public string declineMsg;

	//  Static instance for the thing
	private static AskForReview _instance;

	//  How many hours between prompting the user
	public float hoursBetweenPrompts = 24;

	//  If true, check for a review prompt on start
	public bool attemptAskOnStart = true;

	//  The Android store product the review prompt points to.
	private string androidUrl = "com.rallafen.Aquapop";

	//  The number of times the user has to "play" before a review prompt can be delivered
	public int playCount = 10;

	//  If true, log messages in this class's logging method
	public bool verbose = true;
	#endregion
	
	#region Public Properties

	/// <summary>
	/// Whether the review prompt is currently showing
	/// </summary>
	/// <value><c>true</c> if is showing review prompt; otherwise, <c>false</c>.</value>
	public bool isShowingReviewPrompt { get; protected set; }

	/// <summary>
	/// Singleton accessor
	/// </summary>
	/// <value>The instance.</value>
	public static AskForReview instance { get { return _instance; }	}

	/// <summary>
	/// Returns the string value for the version number
	/// </summary>
	/// <value>The version number.</value>
	string versionNumber { get { return App.bundleVersion; } }
	#endregion

	#region Monobehaviour Lifecycle

	void Awake()
	{
		// The most recently woken instance becomes the singleton, and its listener is registered
		// until MyOnDestroy or OnDestroy removes it.
		_instance = this;
		//  Add a static event handler to dispatch events to us, which is basically what we have to do. 
		Messenger<string>.AddListener("EtceteraAlertButtonClicked", OnAlertButtonClicked);
	}
	
	void Start ()
	{
		//  Start is when we'll localize our prompts... 
		title = Translations.Xlat("getrewardcoins");
		message = Translations.Xlat("ratefruitpop");
		acceptMsg = Translations.Xlat("writereview");
		laterMsg = Translations.Xlat("maybelater");
		declineMsg = Translations.Xlat("noihate");

		//  Add a handler to notice when the google play dialog closes
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent += askForReviewWillOpenMarketEvent;
		EtceteraAndroidManager.askForReviewRemindMeLaterEvent += askForReviewRemindMeLaterEvent;
		EtceteraAndroidManager.askForReviewDontAskAgainEvent += askForReviewDontAskAgainEvent;

		//  If we should check on start...
		if(attemptAskOnStart)
		{
			CheckForReviewPrompt();
		}
	}

	void OnDestroy()
	{
		Messenger<string>.RemoveListener("EtceteraAlertButtonClicked", OnAlertButtonClicked);
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent -= askForReviewWillOpenMarketEvent;
		EtceteraAndroidManager.askForReviewRemindMeLaterEvent -= askForReviewRemindMeLaterEvent;
		EtceteraAndroidManager.askForReviewDontAskAgainEvent -= askForReviewDontAskAgainEvent;
	}

	private int displayCount
	{
		get
		{
			//  What is the trigger count?
			int triggerTimes = 0;
			if (Persistence.HasKey(displayCountKey))
			{
				return Persistence.GetInt(displayCountKey);
			}

			// Writing zero on first read means the key exists from then on.
			this.displayCount = triggerTimes;
			return triggerTimes;
		}
		set
		{
			Persistence.SetInt(displayCountKey, value);
			Persistence.Save();
		}
	}

	private string displayCountKey
	{
		get
		{
			// Keys include the app version, so the count, enabled flag and last prompt time all
			// reset with each new version.
			return "display_count_" + versionNumber;
		}
	}
	#endregion

	#region Public Methods

	/// <summary>
	/// Call this *on* the singleton instance to prompt the user, if there are no blockers
	/// to the prompt. 
	/// </summary>
	/// <returns><c>true</c>, if for review prompt was checked, <c>false</c> otherwise.</returns>
	public bool CheckForReviewPrompt()
	{
		//  If the device is not internet or IAP capable, then we're not doing the prompt
		if(Device.isInternetCapable() == false)
		{
			Log("Skipping review prompt, device not internet capable");
			return false;
		}
		//  If we're out of questions, return false
		else if(reviewsEnabled == false)
		{
			Log("Skipping review prompt, not enabled or previously refused");
			return false;
		}
		//  If it hasn't been long enough since our last prompt, return false
		else if(lastPromptExpired == false)
		{
			Log("Skipping review prompt, not enough time has passed since last prompt");
			return false;
		}
		//  If the user hasn't played enough games yet, return false
		else if(hasExceededPlayCount == false)
		{
			Log("Skipping review prompt, not enough games played");
			return false;
		}
		//  Show the alert view...
		else
		{
			Log("All checks passed, showing prompt for review!");
			// The flag is set before the delay, and cleared if the prompt is then skipped during
			// gameplay.
			StartCoroutine("ShowAlertPromptDelayed");
			return true;
		}
	}

	private IEnumerator ShowAlertPromptDelayed() {
		isShowingReviewPrompt = true;
		// After a 0.2 second delay, the app location is checked again so the alert never
		// interrupts active gameplay.
		yield return new WaitForSeconds(0.20f);
		
		if(ApplicationState.currentUserLocationInApplication != userAppLocation.kUserIn_Game) {
			ShowAlertPrompt ();
		} else {
			isShowingReviewPrompt = false;
			Log ("SKIPPING SHOW ALERT PROMPT, app state is user in game!");		
		}
	}

	/// <summary>
	/// Call this on an instance to stop listening to alert button events
	/// </summary>
	public void MyOnDestroy()
	{
		isShowingReviewPrompt = false;
		Messenger<string>.RemoveListener("EtceteraAlertButtonClicked", OnAlertButtonClicked);
		StopCoroutine("ShowAlertPromptDelayed");
	}

	#endregion

	#region Delegate Methods

	private void OnAlertButtonClicked(string button) {
    	
    	isShowingReviewPrompt = false;
		// Buttons are matched on their displayed text, so two labels with the same translation
		// always resolve to the first match.
		if (button == acceptMsg) {
			AcceptReview();
		}
		else if (button == laterMsg) {
			LaterReview();
		}
		else if (button == declineMsg) {
			DeclineReview();
		}
	}

	#endregion

	#region Reaction / Event Methods

	private void AcceptReview() {

		if (AnalyticsManager.instance) {
			AnalyticsManager.category1 = "ask_for_review";
			AnalyticsManager.category2 = "default";
			AnalyticsManager.eventValue = this.displayCount;
			AnalyticsManager.instance.logEvent ("accept_review");
		}
		
		this.reviewsEnabled = false;
		// Accepting disables prompts but still records the time; the stored string is in RFC1123
		// "r" format, which DateTime.Parse reads back.
		this.lastPromptedAt = nowAsString;
	}

	private System.Collections.IEnumerator RewardCoins(){
		yield return new WaitForSeconds(0.20f);
	}

	private void LaterReview() {
		if (AnalyticsManager.instance) {
			AnalyticsManager.category1 = "ask_for_review";
			AnalyticsManager.category2 = "default";
			AnalyticsManager.eventValue = this.displayCount;
			AnalyticsManager.instance.logEvent ("review_later");
		}

		this.lastPromptedAt = nowAsString;
	}

	private void DeclineReview() {
		if (AnalyticsManager.instance) {
			AnalyticsManager.category1 = "ask_for_review";
			AnalyticsManager.category2 = "default";
			AnalyticsManager.eventValue = this.displayCount;
			AnalyticsManager.instance.logEvent ("decline_review");
		}

		// Declining disables prompts without recording a time, which is fine because
		// reviewsEnabled blocks any further prompts anyway.
		this.reviewsEnabled = false;
	}
	
	private void DoRedirect(string url) {
		Debug.Log ("AskForReview -- sending to url: " + url);
		
		Application.OpenURL (url);
	}
	
	private string redirectURL { get { return androidUrl; } }

	private bool hasExceededPlayCount { get { return PlayerData.instance.playCount >= this.playCount; } }
	
	private bool lastPromptExpired
	{
		get
		{
			// The stored value is UTC, but it is parsed and compared against local DateTime.Now,
			// so the interval shifts by the device's UTC offset.
			DateTime lastPromptTime = DateTime.Parse(this.lastPromptedAt);
			
			//  What time is it now?
			DateTime now = DateTime.Now;
			
			//  And if the last prompt is further back than I'm allowed then return true
			return now >= lastPromptTime.AddHours(this.hoursBetweenPrompts);
		}
	}
	#endregion

	#region Persistence Keys

	/// <summary>
	/// Used to persist and fetch a boolean value that represents if the feature is currently
	/// enabled or disabled (if the user previously responded to the review prompt by accepting or denying). 
	/// </summary>
	/// <value>The enabled key.</value>
	private string enabledKey {	get { return "AskForReview_reviewsEnabled_" + this.versionNumber; } }

	/// <summary>
	/// Persistent key used to save when we last prompted the user to use a review
	/// </summary>
	/// <value>The last prompbt key.</value>
	private string lastPromptKey { get { return "AskForReview_lastReview" + this.versionNumber; } }
	#endregion

	#region Status Properties

	//  Returns whether or not the review feature is currently enabled (based on previous interaction)
	private bool reviewsEnabled
	{ 
		get 
		{ 
			if (Persistence.HasKey (enabledKey)) {
				// Only a stored value of 1 counts as enabled; a missing key defaults to enabled.
				return Persistence.GetInt (enabledKey) == 1;
			}
			return true; 
		} 
		set 
		{
			Persistence.SetInt(enabledKey, value ? 1 : 0);
			Persistence.Save();
		} 
	}

	private String lastPromptedAt 
	{
		//  Get the string, or if it doesn't exist, return a last-century timestamp
		get 
		{ 
			if (Persistence.HasKey (lastPromptKey)) {
				return Persistence.GetString (lastPromptKey);
			} else {
				// A fixed date far in the past makes the first check always expire.
				return "2000-01-01";			
			}
			
		}
		set
		{
			Persistence.SetString(lastPromptKey, value);
			Persistence.Save();
		}
	}

	//  Returns the string for now
	private string nowAsString { 
		get { return System.DateTime.UtcNow.ToString ("r"); } 
	}
	#endregion

	#region UI Methods

	private void ShowAlertPrompt ()
	{
		this.isShowingReviewPrompt = true;
		// The count is incremented through the property, which reads the value and then saves it
		// straight back to storage.
		this.displayCount++;
	    
	    Debug.Log("showalertprompt");
        EtceteraAndroid.askForReviewNow (title, message, androidUrl, false);
	}
	
	private void askForReviewWillOpenMarketEvent()
	{
		isShowingReviewPrompt = false;
		Debug.Log ("inside askForReviewWillOpenMarketEvent");

		this.AcceptReview();
	}

	private void askForReviewDontAskAgainEvent()
	{
		isShowingReviewPrompt = false;
		this.DeclineReview();
	}

	private void askForReviewRemindMeLaterEvent()
	{
		isShowingReviewPrompt = false;
		this.LaterReview();
	}
    #endregion
	
	#region Utility Methods

	private void Log(string msg)
	{
		if(verbose)
			Debug.Log("[AskForReview]" + msg);
	}
	#endregion
}
