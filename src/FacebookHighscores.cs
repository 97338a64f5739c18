/*
 * Keeps one persistent object that tracks the signed-in Facebook user, stores all-time and weekly
 * high scores in Persistence, and sends scores to the app's server. Graph requests for user info
 * and scores run one at a time: _waiting and _method are set when a request starts and cleared in
 * OnFacebookDone, which FacebookManager's completion and failure events reach through the handlers
 * subscribed in Awake. Score posts go out over SafeHTTP as a signed GET and answer through
 * OnSafeHTTP and _postCallback. requestCurrentUserInfo has to complete first, because postScore
 * needs currentUser's id.
 */
using System;
using Prime31;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookHighscores : MonoBehaviour
{
	#region singleton magic

	const string GAMEOBJECT_NAME = "FacebookHighscores";

	/// <summary>
	/// Cached singleton; the instance getter looks it up again once Unity reports the object
	/// destroyed, because a destroyed UnityEngine.Object tests as false.
	/// </summary>
	static FacebookHighscores _instance;
	/// <summary>
	/// Makes FindInstance's not-found message print at most once per run.
	/// </summary>
	static bool _wasWarned;

	public static FacebookHighscores instance
	{
		get
		{
			// Lookup order is the cached value, then any loaded FacebookHighscores, then a
			// component on the object named GAMEOBJECT_NAME, and finally a newly created object,
			// so a missing instance is built rather than returned as null.
			if( !_instance )
			{
				_instance = FindInstance();
			}

			if( !_instance )
			{
				Debug.Log( "Unable to locate a 'FacebookHighscores'; instantiating a new one!" );
				var go = new GameObject();
				_instance = go.AddComponent<FacebookHighscores>();
				go.name = GAMEOBJECT_NAME;
			}

			return _instance;
		}
	}

	static FacebookHighscores FindInstance()
	{
		FacebookHighscores found = FindObjectOfType(typeof(FacebookHighscores)) as FacebookHighscores;
		if( !found )
		{
			GameObject go = GameObject.Find(GAMEOBJECT_NAME);
			if( go != null )
				found = go.GetComponent<FacebookHighscores>();
		}

		if( !found && !_wasWarned )
		{
			Debug.Log( "Unable to locate a 'FacebookHighscores' in the scene!" );
			_wasWarned = true;
		}

		return found;
	}

    public static string fbAppId      = "YOUR_FACEBOOK_APP_ID";
    /// <summary>
    /// Read from AppSettings on every access, so a host change there applies to the next post.
    /// </summary>
    public static string fbProxyUrl { get { return AppSettings.Instance.ApiHostUrl; } }
	public static string hashSalt	  = "YOUR_HASH_SALT";
	public static int hashOffset	  = 13;
	public static bool verbose		  = false;
	
	/// <summary>
	/// Filled from the "me" graph response; it stays null until requestCurrentUserInfo completes,
	/// and the id and name properties return an empty string while it is null or lacks the key.
	/// </summary>
	[HideInInspector] public Dictionary<string,object> currentUser;

	/// <summary>
	/// True while a graph request is outstanding; each public request and post entry point returns
	/// early while it is set.
	/// </summary>
	bool _waiting;
	Callback<object> _callback;
	Callback<object> _postCallback;
	/// <summary>
	/// Records which graph request is outstanding, so the shared completion handler knows what the
	/// result belongs to.
	/// </summary>
	FacebookHighscoreMethods _method = FacebookHighscoreMethods.None;

	public string currentUserID
	{
		get
		{
			if (currentUser != null && currentUser.ContainsKey("id"))
				return currentUser["id"] as string;

			return string.Empty;
		}
	}

	public string currentUserName
	{
		get
		{
			if (currentUser != null && currentUser.ContainsKey("name"))
				return currentUser["name"] as string;

			return string.Empty;
		}
	}

	public static int allTimeHighScore
	{
		get
		{
			// A missing key reads as 0, so the first saved score above 0 becomes the record.
			return Persistence.HasKey("AllTimeHighScore") ? Persistence.GetInt("AllTimeHighScore") : 0;
		}
		set
		{			
			Persistence.SetInt("AllTimeHighScore", value);
		}
    }

    static public DayOfWeek resetDay = DayOfWeek.Monday;

    // Weekly
    public static int thisWeekHighScore {
        // Reading this value also runs the weekly reset: if the stored reset date has passed, the
        // weekly score is zeroed and the reset is logged, and every read then stores the next
        // resetDay after today as the new reset date.
        get {
            if (Persistence.HasKey("NextTournamentReset"))
            {
                if (verbose)
                {
                    Debug.Log("NextTournamentReset key = " + Persistence.GetString("NextTournamentReset"));
                }
                // Dates are stored with ToLongDateString, so the parsed value is midnight of that
                // day and the reset happens on the first read on or after that day.
                DateTime nextReset = DateTime.Parse(Persistence.GetString("NextTournamentReset"));
                int timeIsUp = DateTime.Compare(DateTime.Now, nextReset);
                if (timeIsUp < 0)
                {
                    if (verbose)
                    {
                        Debug.Log("Not resetting weekly score, the time hasn't passed yet.");
                    }
                }
                else
                {
                    if (verbose)
                    {
                        Debug.Log("Resetting weekly score, the time has passed!");
                    }
                    Persistence.SetInt("ThisWeekHighScore", 0);
                    Persistence.SetString("LastTournamentReset", DateTime.Now.ToLongDateString());

                    if (AnalyticsManager.instance)
                    {
                        AnalyticsManager.category1 = "operational";
                        AnalyticsManager.instance.logEvent("tournament_reset");
                    }
                }
            }

            // Example: a read on a Wednesday with resetDay Monday stores the coming Monday, five
            // days ahead; a read on that Monday after the reset stores the Monday a week later.
            DateTime next = NextDay(DateTime.Now, resetDay);
            Persistence.SetString("NextTournamentReset", next.ToLongDateString());
            
            // Returns 0 when no weekly score is stored or when it was just reset above.
            return Persistence.HasKey("ThisWeekHighScore") ? Persistence.GetInt("ThisWeekHighScore") : 0;
        }
        set
        {
            Persistence.SetInt("ThisWeekHighScore", value);                    
        }
    }

	#endregion


	#region constructors
	void Awake()
	{
		// Assigned here so an instance placed in a scene becomes the singleton before the lazy
		// lookup would run.
		_instance = this;

		// listen for custom graph requests
		FacebookManager.graphRequestCompletedEvent += OnFacebookReceivedCustomRequest;
		FacebookManager.graphRequestFailedEvent += OnFacebookCustomRequestFailed;	
	}

    void OnEnable() {
        // If, after an attempted request to get app App Auth-- by way
        // of prompting the user to log in again-- the player then goes
        // back to the App Start/Title Screen, the App Start Button may
        // need to be pressed again.
        App.startButtonPressed = false;
        // Clearing _waiting on each enable lets requests start again even if an earlier one was
        // left outstanding.
        _waiting = false;
    }

    void Start()
	{
		// Kept across scene loads, so together with the static instance a single object serves
		// every scene.
		DontDestroyOnLoad(this);
	}
	
	
	void OnDestroy()
	{
		// Remove all the event handlers
		FacebookManager.graphRequestCompletedEvent -= OnFacebookReceivedCustomRequest;
		FacebookManager.graphRequestFailedEvent -= OnFacebookCustomRequestFailed;		
	}

    #endregion

    public void saveScore(int score) {
        // Uses strict greater-than, so an equal score changes nothing; reading thisWeekHighScore
        // here can first zero the weekly score when its reset date has passed.
        if (score > allTimeHighScore) {
            allTimeHighScore = score;
        }
        if (score > thisWeekHighScore) {
            thisWeekHighScore = score;
        }
    }

    public void postScore(int score) {
        if (_waiting)
        {
            Log("PostScore called but _waiting = true; bailing.");
            return;
        }
                
        // post score to our server
        if (currentUser == null || !currentUser.ContainsKey("id"))
        {
            Log("The current user is NOT loaded; bailing.");
            return;
        }
               
        // id, score, action and both device identifiers are signed together; the hash is appended
        // after the query and is not itself part of the hashed table.
        Hashtable hashtable = new Hashtable();
        hashtable.Add("id", currentUser["id"]);
        hashtable.Add("score", score.ToString());
        hashtable.Add("action", "post_score");
        hashtable.Add("udid", UniqueDeviceIdentifier.instance.deviceIdentifier);
        hashtable.Add("ugdid", UniqueDeviceIdentifier.instance.globalDeviceIdentifier);
        string query = FacebookHighscores.QueryFromHashtable(hashtable) + "&hash=" + FacebookHighscores.GenerateHash(hashtable);               
        // 10-second timeout; the reply is handled by OnSafeHTTP.
        SafeHTTP.instance.request(
                    SafeHTTPMethod.GET,
                    fbProxyUrl + "?" + query,
                    10f,
                    new Callback<SafeHTTPResult>(OnSafeHTTP));
        
        // Local records are updated as soon as the request is sent, whatever the server later
        // replies.
        saveScore(score);
	}

    public void postScore(int score, Callback<object> callback) {
        if (_waiting) {
            Log("PostScore called with callback but _waiting = true; bailing.");
            return;
        }
        // The callback runs with the server's answer to the post; posts never set _waiting.
        _postCallback = callback;
        postScore(score);
    }

    public void requestScores(Callback<object> callback) {
        if (_waiting) {
            Log("RequestScores called with callback but _waiting = true; bailing.");
            return;
        }
        _callback = callback;
        requestScores();
    }

    public void requestScores() {
        if (_waiting) {
            Log("RequestScores called but _waiting = true; bailing.");
            return;
        }
        // Checked before _waiting is set, so a refused call leaves no request outstanding.
        if (!FacebookTournament.isFacebookConnected) {
            Log("Not logged in, ignoring call to RequestScores.");
            return;
        }

        _waiting = true;
		// Tells OnFacebookReceivedCustomRequest which request the next graph completion belongs
		// to.
		_method = FacebookHighscoreMethods.RequestScore;
		// Asks for the app's scores edge; the result is not stored here, only handed to the
		// callback.
		FacebookAndroid.graphRequest (fbAppId + "/scores", "GET", null);
	}
	
	public void requestCurrentUserInfo(Callback<object> callback) {
        if (_waiting) {
            Log("RequestCurrentUserInfo called with callback but _waiting = true; bailing.");
            return;
        }
        _callback = callback;
        requestCurrentUserInfo();
    }

	public void requestCurrentUserInfo() {
        if (_waiting) {
            Log("RequestCurrentUserInfo called but _waiting = true; bailing.");
            return;
        }

        if (!FacebookTournament.isFacebookConnected) {
            Log("Not logged in, ignoring call to RequestCurrentUserInfo.");
            return;
        }

        _waiting = true;
		_method = FacebookHighscoreMethods.CurrentUserInfo;
		Debug.Log ("graph request for user info");
		// The "me" result becomes currentUser in the completion handler.
		FacebookAndroid.graphRequest ("me", "GET", null);
	}

	public static string QueryFromHashtable(Hashtable hashtable)
 	{
 		return SafeHTTP.QueryFromHashtable(hashtable);
 	}
 	
 	public static string GenerateHash(Hashtable hashtable)
 	{
 		// Signs with the class-wide salt and offset; VirtualRewardManager makes the same call with
 		// its own pair.
 		return SafeHTTP.GenerateHash(hashtable, FacebookHighscores.hashSalt, FacebookHighscores.hashOffset);
    }

    /// <summary>
    /// Returns the first date strictly after from that falls on dayOfWeek, keeping from's time of
    /// day; the same weekday gives a date a week later.
    /// </summary>
    public static DateTime NextDay(DateTime from, DayOfWeek dayOfWeek) {
        int start = (int)from.DayOfWeek;
        int target = (int)dayOfWeek;
        
        // Example: from Friday (5) to Monday (1), 1 <= 5 so target becomes 8, and 8 - 5 = 3 days
        // are added.
        if (target <= start)
            target += 7;
        
        return from.AddDays(target - start);
    }

	#region Facebook callbacks
	void OnFacebookReceivedCustomRequest(string error, object obj)
	{
		// The error string of the two-argument event is not read here; every completion goes down
		// the result path.
		OnFacebookReceivedCustomRequest(obj);
	}

	void OnFacebookReceivedCustomRequest(object obj)
	{
		Log("zomg! facebook received custom request!");

		// While the start button flag is set, results are dropped, but the request is still
		// finished so later ones are not refused.
		if (App.startButtonPressed)
		{
			OnFacebookDone();
			return;
		}

		switch (_method)
		{
		case FacebookHighscoreMethods.CurrentUserInfo:
			Log("_method = FacebookHighscoreMethods.CurrentUserInfo");
			// Only this case keeps the result; the as-cast leaves currentUser null when the
			// response is not a Dictionary<string,object>.
			currentUser = obj as Dictionary<string,object>;
			break;

		case FacebookHighscoreMethods.AppAuthToken:
			Log("_method = FacebookHighscoreMethods.AppAuthToken");
			break;

		case FacebookHighscoreMethods.PostScore:
			Log("_method = FacebookHighscoreMethods.PostScore");
			break;

		case FacebookHighscoreMethods.RequestScore:
			Log("_method = FacebookHighscoreMethods.RequestScore");
			break;

		case FacebookHighscoreMethods.None:
			LogWarning("_method = FacebookHighscoreMethods.None?!");
			break;

		case FacebookHighscoreMethods.Unknown:
			LogError("_method = FacebookHighscoreMethods.Unknown!");
			break;
		}

		// Clears the request state and hands obj to the stored callback, whatever the method value
		// was.
		OnFacebookDone(obj);
	}

	void OnFacebookCustomRequestFailed(P31Error error)
	{
		Debug.Log("OnFacebookCustomRequestFailed");
		LogError(error.ToString());
		// A failure still finishes the request, and the callback receives null instead of a
		// result.
		OnFacebookDone(null);
	}

	void OnFacebookDone()
	{
		// Unlike the overload below, this drops the callback without calling it.
		_callback = null;
		_waiting = false;
		_method = FacebookHighscoreMethods.None;
	}

	void OnFacebookDone(object obj)
	{
		_waiting = false;
		_method = FacebookHighscoreMethods.None;

		if (_callback != null)
		{
			// clear the stored callback before invoking it
			Callback<object> callback = _callback;
			// Cleared before the call so a callback that starts a new request can store its own
			// callback without having it wiped afterwards.
			_callback = null;
			callback(obj);
		}
	}
	#endregion

	void OnSafeHTTP(SafeHTTPResult result)
	{
		Log(result.text);
		if (_postCallback != null)
		{
			Callback<object> callback = _postCallback;
			// Same pattern: cleared before calling, and the callback gets the whole SafeHTTPResult
			// rather than parsed JSON.
			_postCallback = null;
			callback(result);
		}
	}

	#region logging
	void Log(string text)
	{
		if (verbose)
			Debug.Log("FacebookHighscores: " + text);
	}

	void LogWarning(string text)
	{
		if (verbose)
			Debug.LogWarning("FacebookHighscores: " + text);
	}

	void LogError(string text)
	{
		// Errors are logged whether or not verbose is set.
		Debug.LogError("FacebookHighscores: " + text);
	}
	#endregion
}
