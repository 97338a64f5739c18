/*
 * Polls the app's server for pending virtual-currency rewards and, when some are due, confirms
 * them and credits the player's coins. checkCurrency sends a signed check request; OnSafeHTTP
 * reads the reply and, for a nonzero delta, sends an accept request listing the transaction ids,
 * whose reply adds coins through PlayerData. _busy allows one request at a time, and _serverCall
 * tells the shared reply handler which request answered. Polling is rate-limited by a last-ping
 * time kept in Persistence, which pingHasExpired compares with pingResetMinutes.
 */
using System;
using Prime31;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VirtualRewardManager : MonoBehaviour
{
	/// <summary>
	/// Minimum minutes between polls started by ping or from Awake.
	/// </summary>
	public int pingResetMinutes;
	public float pingDelay;
	public bool pingOnAwake = false;
	public float pingOnAwakeDelaySeconds;
	/// <summary>
	/// Lets Awake poll even when the ping interval has not yet passed.
	/// </summary>
	public bool ignorePingReset = false;
	public bool verbose = false;
	
	/// <summary>
	/// Set just before each request and cleared first thing in OnSafeHTTP.
	/// </summary>
	private bool _busy = false;
	
	public static string hashSalt	  = "YOUR_HASH_SALT";
	public static int hashOffset	  = 13;
	
	private string serverUrl { get { return AppSettings.Instance.ApiHostUrl; } }
	
	public bool busy
	{
		get
		{
			return _busy;
		}
	}
	
	private DateTime lastSuccessfulPing
	{
		get
		{
			// A missing key reads as DateTime.MinValue, which pingHasExpired treats as never
			// pinged.
			return Persistence.HasKey("VirtualRewardManager-LastPing") ? DateTime.Parse(Persistence.GetString("VirtualRewardManager-LastPing")) : DateTime.MinValue;
		}
			
		set
		{
			if (value == DateTime.MinValue)
				Persistence.DeleteKey("VirtualRewardManager-LastPing");
			else
				Persistence.SetString("VirtualRewardManager-LastPing", value.ToLongDateString() + " " + value.ToLongTimeString());
		}		
	}
	
	/// <summary>
	/// Reading this has a side effect: whenever it returns true it also clears the stored ping, so
	/// later reads stay true until a successful check writes a new time.
	/// </summary>
	private bool pingHasExpired
	{
		get
		{
			// no ping set, reset the timer
			if (lastSuccessfulPing == DateTime.MinValue)
			{
				ResetTracking();
				return true;
			}
			
			// check ping reset time
			int timeHasElapsed = DateTime.Compare(lastSuccessfulPing.AddMinutes(pingResetMinutes), System.DateTime.Now); // less than zero = time has passed, greater than zero = clock hasn't elapsed
			// Example: last ping 10:00, pingResetMinutes 60, now 11:05; 11:00 is earlier than now,
			// Compare gives a negative value and the poll is due.
			if (timeHasElapsed < 0)
			{
				ResetTracking();
				return true;
			}
			
			return false;
		}
	}
	
	#region Constructors
	
	private static VirtualRewardManager _instance;
	
	public static VirtualRewardManager instance
	{
		get
		{
			// Only finds an existing component; unlike FacebookHighscores it never creates one, so
			// this can return null.
			if( !_instance ) { _instance = FindInstance(); }
			return _instance;
		}
	}
	
	private static VirtualRewardManager FindInstance()
	{
		return FindObjectOfType(typeof(VirtualRewardManager)) as VirtualRewardManager;
	}
	
	// Use this for initialization
	void Start ()
	{
		DontDestroyOnLoad(this);
	}
	
	// Use this for initialization
	void Awake ()
	{	
		// pingHasExpired is evaluated before ignorePingReset, so its clearing side effect runs
		// even when the flag alone would allow the poll.
		if (pingOnAwake)
		{            
			// see if we should ping
			if (pingHasExpired || ignorePingReset)
			{
				// Delayed through a coroutine; OnDestroy stops it if the object goes away first.
				StartCoroutine(checkCurrency(pingOnAwakeDelaySeconds));
			}
		}

	}
	
	void OnDestroy()
	{
		StopAllCoroutines();
	}
	
	#endregion

	public void ping()
	{
		if (pingHasExpired)
		{
			StartCoroutine(checkCurrency(pingDelay));
		}
	}

	System.Collections.IEnumerator checkCurrency(float delaySeconds)
	{
		yield return new WaitForSeconds(delaySeconds);
		checkCurrency();
	}

	public void checkCurrency()
	{
		// Skipped while another request is pending, which also drops a delayed call from the
		// coroutine.
		if (_busy)
			return;

		Hashtable hashtable = new Hashtable();
		hashtable.Add("action", "check_currency2");
		hashtable.Add("udid", UniqueDeviceIdentifier.instance.deviceIdentifier);
        hashtable.Add("ugdid", UniqueDeviceIdentifier.instance.globalDeviceIdentifier);
		// A random six-digit value makes each signed URL differ between otherwise identical calls.
		hashtable.Add("rand", UnityEngine.Random.Range(111111, 999999).ToString());
		string query = SafeHTTP.QueryFromHashtable(hashtable) + "&hash=" + SafeHTTP.GenerateHash(hashtable, hashSalt, hashOffset);
		_busy = true;
		// Recorded so OnSafeHTTP reads the reply as a check rather than an accept.
		_serverCall = ServerCalls.CheckCurrency;
		SafeHTTP.instance.request(
			SafeHTTPMethod.GET,
			serverUrl + "?" + query,
			10f,
			new Callback<SafeHTTPResult>(OnSafeHTTP));
	}
	
	private void acceptCurrency(int coinsDelta, int addRevert, string[] transactionIDs)
	{		
		if (_busy)
			return;
		
		Hashtable hashtable = new Hashtable();
		hashtable.Add("action", "accept_currency2");
        // Device identifiers come from AnalyticsManager here, while checkCurrency reads
        // UniqueDeviceIdentifier directly.
        AnalyticsManager.AddDeviceIdentifiersToHashable(hashtable);
		// Example: ids "101" and "102" are sent as "101,102".
		hashtable.Add("transaction_ids", string.Join(",", transactionIDs));
		hashtable.Add("coins_delta", coinsDelta.ToString());
		hashtable.Add("add_revert", addRevert.ToString());
		hashtable.Add("rand", UnityEngine.Random.Range(111111, 999999).ToString());
		string query = SafeHTTP.QueryFromHashtable(hashtable) + "&hash=" + SafeHTTP.GenerateHash(hashtable, hashSalt, hashOffset);			
		_busy = true;
		_serverCall = ServerCalls.AcceptCurrency;
		SafeHTTP.instance.request(
			SafeHTTPMethod.GET,
			serverUrl + "?" + query,
			10f,
			new Callback<SafeHTTPResult>(OnSafeHTTP));
	}
	
	private enum ServerCalls
	{
		CheckCurrency,
		AcceptCurrency,
		Unknown
	}
	
	private ServerCalls _serverCall = ServerCalls.Unknown;
	
	#region SafeHTTP Callback
	private void OnSafeHTTP(SafeHTTPResult result)
	{
		// Cleared before handling so that the acceptCurrency call below, which returns early while
		// _busy is set, can start.
		_busy = false;
		if (!result.timeout && result.error == null)
		{
			if (_serverCall == ServerCalls.CheckCurrency)
			{
				// The cast treats the decoded JSON as an object; a null result is logged and the
				// reply dropped.
				Hashtable responseJobj = (Hashtable)FruitPop.MiniJSON.jsonDecode(result.text);
				if (responseJobj == null) {
					Debug.Log("HTTP Response is null!");
					return;
				}
				if (responseJobj.ContainsKey("success") && (bool)responseJobj["success"])
				{
					if (responseJobj.ContainsKey("coins_delta") && responseJobj.ContainsKey("add_revert") && responseJobj.ContainsKey("transaction_ids"))
					{
						// If we get this far, we know that we COULD have pinged the server
						lastSuccessfulPing = DateTime.Now;
						
						// MiniJSON gives every number as a double, so the ids are iterated as
						// doubles and turned back into text; 101 becomes "101".
						ArrayList transactionIDs = (ArrayList)responseJobj["transaction_ids"];
						string[] transactionIDsList = new string[transactionIDs.Count];
						
						int i = 0;
						foreach(double transactionID in transactionIDs)
						{
							transactionIDsList[i] = transactionID.ToString();
							i++;
						}
						
						double coinsDelta = (double)responseJobj["coins_delta"];
						double addRevert = (double)responseJobj["add_revert"];
						// Nothing is accepted when both values are zero, so an empty check ends
						// here with the ping time already recorded.
						if (coinsDelta != 0 || addRevert != 0)
						{
							acceptCurrency(Convert.ToInt32(coinsDelta), Convert.ToInt32(addRevert), transactionIDsList);
						}
					}
				}
			}
			else if (_serverCall == ServerCalls.AcceptCurrency)
			{
				
				// Logged for every accept reply, failed ones included, because it runs before the
				// response is parsed.
				if (AnalyticsManager.instance)
				{
					Dictionary<string, string> deviceIdDictionary = new Dictionary<string, string>();
                    AnalyticsManager.AddDeviceIdentifiersToDictionary(deviceIdDictionary);
					AnalyticsManager.category1 = "operational";
					AnalyticsManager.instance.logEventWithParameters("pinged_reward_manager", deviceIdDictionary);
				}
				
				// Incrememnt
				Hashtable responseJobj = (Hashtable)FruitPop.MiniJSON.jsonDecode(result.text);
				if (responseJobj != null && responseJobj.ContainsKey("success") && (bool)responseJobj["success"])
				{
					if (responseJobj.ContainsKey("coins_delta") && responseJobj.ContainsKey("add_revert"))
					{
						double coinsDelta = (double)responseJobj["coins_delta"];
						// The coins credited are the delta from the accept reply, not the one from
						// the earlier check reply.
						PlayerData.instance.addCoins(Convert.ToInt32(coinsDelta));
					}
				}
				
				// Reset call
				_serverCall = ServerCalls.Unknown;
			}
		}
		else
		{
			// Timeouts and transport errors only log; the stored ping was already cleared when
			// pingHasExpired returned true, so the next ping polls again.
			Log ("There was an error talking to the server! result.error = " + result.error);
		}
	}
	#endregion
	
	private void ResetTracking()
	{
		lastSuccessfulPing = DateTime.MinValue;
	}
	
	private bool IsEmpty(string variable)
	{
		return (variable == null || variable == string.Empty) ? true : false;
	}
	
	private void Log(string text)
	{
		Debug.Log("[" + gameObject.name + "] " + text);
	}
}
