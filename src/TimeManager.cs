using UnityEngine;
using System.Collections;
using System;

public class TimeManager : MonoBehaviour {
	
	/// <summary>
	/// Invoked when the server time has been synchronized, presumably with a new time. Not guaranteed to be accurate.
	/// </summary>
	public event System.Action serverTimeUpdated;
	
	#region Members
	
	//  Time offset so far
	private double _timeOffset = 0.0f;
	
	//  Last server time we connected with
	private double _lastServerTimeUTC = 0.0f;
	
	//  Last cached time we had
	private double _lastCachedTime;
	
	//  If false, _lastServerTimeUTC needs initialization
	private bool _lastServerTimeValid = false;
	
	// Time in seconds since startup before time request was sent
	private float _timeRequestStart = 0f;
	
	//  The server URL we'll be using for the script
	private string serverUrl { get { return AppSettings.Instance.ApiHostUrl; } }
	
	//  Used to cache our timestamp with a number (rather then recalculating it)
	private static DateTime? _unixEpoch;
	
	//  The singleton instance
	private static TimeManager _instance;
	
	// Last time the cached time was updated.
    private float _lastCachedTimeUpdate = -1000.0f;
    #endregion

    #region Validation
	/// <summary>
	/// The salt and offset have to match the server's values, or the signed time requests will be
	/// rejected.
	/// </summary>
	public static string hashSalt = "YOUR_HASH_SALT";
	public static int hashOffset = 13;
	#endregion

	/// <summary>
	/// Singleton instance
	/// </summary>
	public static TimeManager instance
	{
		get
		{
			return _instance;
		}
	}

    #region Monobehaviour Lifecycle
	void Awake()
	{
		DontDestroyOnLoad(this);
		// A saved time is from an earlier session, and the offset counts this session only, so
		// it stays unused until this session's server reply arrives.
		_lastServerTimeValid = false;
		_lastServerTimeUTC = Convert.ToDouble(PlayerPrefs.GetString("lastServerTime", "0.0"));
		_instance = this;

		//  Update the cached time we have
		UpdateCachedTime();
	}

	void Start()
	{
        Invoke("RequestTimeFromServer", 0.1f);
    }
	
    void Update()
    {
        // The offset and the cached time run on unscaled time, so they go on while
        // Time.timeScale is 0.
        _timeOffset += Time.unscaledDeltaTime;
		//  Update the cached time after 0.5 seconds have passed since the last time we updated
        if (Time.realtimeSinceStartup - _lastCachedTimeUpdate > 0.5f)
        {
			UpdateCachedTime();
			_lastCachedTimeUpdate = Time.realtimeSinceStartup;
        }
    }
	#endregion
	
    #region Cached Time Methods

	/// <summary>
	/// Call to update the cached time we're using
	/// </summary>
	private void UpdateCachedTime()
	{
		//  Check to see if the internet is connected, and if we can, return
		//  a server based timestamp (server timestamps are more oftne a better choice)
		if(Device.isInternetConnected() && _lastServerTimeValid)
		{
            //  Server time is offset by elapsed time this session... 
			_lastCachedTime = _lastServerTimeUTC + _timeOffset;
		}
		
		//  Shortcuts to untrusted time (when not online!)
		else
		{
			_lastCachedTime = TimeManager.untrustedTime;
		}
	}
    #endregion

    #region State Tracking

	//  Returns a non-nullable unix epoch time stamp
	private static DateTime unixEpoch
	{
		get
		{
			//  If we haven't calculated an epoch, calculate it and cache it
			if(_unixEpoch == null)
				_unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
			
			return ((DateTime)_unixEpoch);
		}
	}

	/// <summary>
	/// Returns the current timestamp, using the client's current time, which may not be
	/// entirely accurate. 
	/// </summary>
	public static double untrustedTime
	{
		get
		{
			return (DateTime.UtcNow - unixEpoch).TotalSeconds;
		}
	}

	/// <summary>
	/// Returns the last time we cached
	/// </summary>
	public double time
	{
		get
		{
			return _lastCachedTime;
		}
	}

	/// <summary>
	/// Call this method to let the time manager know we should be checking the server time
	/// </summary>
	public void appEnteredForeground()
	{
		RequestTimeFromServer();
	}
    #endregion
    
	#region Web Request Management
	/// <summary>
	/// Connects to the server API and gets the current time
	/// </summary>
	void RequestTimeFromServer()
	{
		//  Build a unique identifier with a device id and random number
		int rnd = UnityEngine.Random.Range(111111, 999999);

		//  Build a new hashtable we'll use to submit data
		Hashtable form = new Hashtable();
		form.Add("action", "get_time");
		form.Add("udid", UniqueDeviceIdentifier.instance.deviceIdentifier);
		form.Add("ugdid", UniqueDeviceIdentifier.instance.globalDeviceIdentifier);
		form.Add("rand", rnd.ToString());

		string queryString = SafeHTTP.QueryFromHashtable(form);
		
		//  Generate a salted hash to submit with the request
		queryString += "&hash=" + SafeHTTP.GenerateHash(form, hashSalt, hashOffset);

		SafeHTTP.instance.request(SafeHTTPMethod.GET, serverUrl + "?" + queryString, 10f, OnSafeHTTP);
		// The start time is recorded after queuing, so any time the request spends waiting in the
		// queue counts as latency.
		_timeRequestStart = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Called when the web request completes and we have a timestamp result. 
	/// </summary>
	/// <param name="result">Result.</param>
	void OnSafeHTTP(SafeHTTPResult result)
	{		
		//  Shortcut ...
		bool noTimeout = !result.timeout;
		// A failed request comes with its error set.
		bool noError = result.error == null;
	
		//  If there was no timeout, nor an error...
		if(noTimeout && noError)
		{
			// Extract result text from WWW, and parse it as JSON
			Hashtable jsonObject = (Hashtable)FruitPop.MiniJSON.jsonDecode(result.text);
			if(jsonObject != null && jsonObject.ContainsKey("timestamp"))
			{
				// The cast requires the JSON decoder to return the timestamp as a double; any
				// other numeric type throws.
				double stamp = (double)jsonObject["timestamp"];

                //  Calculate the elapsed time, send latency-compensated time
                stamp += (Time.realtimeSinceStartup - _timeRequestStart) * 0.8;

                // Check if the difference between current time and server time is significant
                float discrepancy = Mathf.Abs((float)(stamp - time));

				// A non-finite stamp triggers an immediate retry, with no limit on the number of
				// retries.
				if(double.IsInfinity(stamp) || double.IsNaN(stamp))
				{
					RequestTimeFromServer();
				}
				// If it's greater than some time threshold, update the object.
				else if(discrepancy > 5)
				{
					//  Store the time we revised
					_lastServerTimeUTC = stamp;
					_lastServerTimeValid = true;
					// The offset resets because the new server stamp already includes the time
					// elapsed so far.
					_timeOffset = 0.0;
					PlayerPrefs.SetString("lastServerTime", _lastServerTimeUTC.ToString());
					
					//  Fire the time updated event when we're finished
					if(serverTimeUpdated != null)
						serverTimeUpdated();
				}
			}
		}
	}
	#endregion
}
