using UnityEngine;

public class Loading : MonoBehaviour
{	
	void Start () 
	{
		FacebookFacade.instance.init( "YOUR_FACEBOOK_APP_ID" );
		#if UNITY_ANDROID
		TwitterAndroid.init( "YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", "twitterplugin" );
        #endif
		
		AchievementSystem.instance.ToString();
		ApplicationState.currentUserLocationInApplication = userAppLocation.kUserIn_FrontEnd;
		PlayerPrefs.SetInt( "TimesLaunched", PlayerPrefs.GetInt( "TimesLaunched", 0 ) + 1 );
		
		VirtualRewardManager.instance.ping(); //ping all virtual rewards so that they are ready when we come back

		Application.LoadLevelAsync( "Main Menu" );
	}
}
