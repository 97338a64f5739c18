using System;
using UnityEngine;
using Prime31;
using FruitPop;

public class LoginManager : MonoBehaviour
{
	/// <summary>
	/// Minimum gap between successful init pings: 8 * 60 * 60 = 28800 seconds.
	/// </summary>
	public int pingResetSeconds = 8 * 60 * 60; // 8 hours

	#region singleton magic
	
	public static LoginManager instance = null;
	
	#endregion


    private string serverUrl         { get { return AppSettings.Instance.ApiHostUrl; } }
	private DateTime lastSuccessfulPing
	{
		get
		{
			// Stored in RFC1123 form and converted back to UTC; missing key means never pinged, so
			// the ping is due.
			return Persistence.HasKey("LoginManager-LastPing") ? DateTime.Parse(Persistence.GetString("LoginManager-LastPing")).ToUniversalTime() : DateTime.MinValue;
		}
			
		set
		{
            // Should we reset the ping time?
            if (value == DateTime.MinValue) {
                // Deleting the key rather than saving MinValue makes the next read return MinValue
                // and forces a ping.
                Persistence.DeleteKey("LoginManager-LastPing");
            }
            else {
                // We want to store the time in UTC ("r" format is for UTC time)
                Persistence.SetString("LoginManager-LastPing", value.ToString("r"));
            }
		}
	}
	
	private bool pingHasExpired
	{
		get
		{
			// always ping in debug builds
			if (Development.DEBUG)
				return true;
			
			// check ping reset time
			DateTime lastPongPlus = lastSuccessfulPing.AddSeconds(pingResetSeconds);
			int timeHasElapsed = DateTime.Compare(DateTime.UtcNow, lastPongPlus); // less than zero = clock hasn't elapsed, greater than zero = time has passed
            // Due exactly at the boundary as well, hence ">= 0".
            return timeHasElapsed >= 0;
		}
	}
	
	#region Constructors
    void Awake()
	{
		// single-onize
		instance = this;
		DontDestroyOnLoad (this);
	}
        
	void Start()
	{
		Messenger<string>.AddListener("EtceteraRemoteRegistrationSucceeded", OnPushNotifRegistrationSuccess);
		Messenger<string>.AddListener("FacebookAccessTokenRenewed", OnFBToken);
        Messenger<string>.AddListener("GCMRegistrationIdFetched", OnGCMToken);
    }

    void OnDestroy() {
        Messenger<string>.RemoveListener("EtceteraRemoteRegistrationSucceeded", OnPushNotifRegistrationSuccess);
		Messenger<string>.RemoveListener("FacebookAccessTokenRenewed", OnFBToken);
        Messenger<string>.RemoveListener("GCMRegistrationIdFetched", OnGCMToken);
    }
    #endregion
	
	void OnFBToken(string fbToken)
	{
		Debug.Log ("LoginManager::OnFBToken called...");
		// A renewed Facebook token clears the ping time so the next Sync reports to the server at
		// once.
		this.ResetTracking();
	}

	void OnPushNotifRegistrationSuccess(string deviceToken)
	{
        Debug.Log ("OnPushNotifRegistrationSuccess! deviceToken = " + deviceToken);
		PlayerData.instance.pnToken = deviceToken;
	}
	
    void OnGCMToken(string token)
        {
            PlayerData.instance.gcmToken = token;
		
            GCMAndroidBinding.userRegistered -= OnGCMToken;
        }

	/// <summary>
	/// Runs on each resume from pause, but reaches the server at most once per pingResetSeconds
	/// except in debug builds.
	/// </summary>
	public void Sync()
	{
		// bail if we don't need to check (don't talk to server every time we get navigated to
		if (!pingHasExpired) 
			return;

        NetworkManager.Instance.SendInitCall(delegate(NetworkReply reply) {
			// The ping time is only recorded on success, so a failed call is retried on the next
			// Sync.
			if( !reply.success ) return;

			this.lastSuccessfulPing = DateTime.UtcNow;

			// Analytically ping server
            if (AnalyticsManager.instance)
            {
                AnalyticsManager.category1 = "operational";
                AnalyticsManager.category2 = string.Empty;
                AnalyticsManager.category3 = string.Empty;
                AnalyticsManager.instance.logEvent("pinged_session_init");
			}
        });
    }

	private void ResetTracking()
	{
		lastSuccessfulPing = DateTime.MinValue;
	}

	void OnApplicationPause(bool pause) {
        if (!pause) {
            Sync();
        }
    }
}
