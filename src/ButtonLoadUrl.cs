/*
 * Opens a web page in the in-app web view when the button is clicked. The address comes from
 * remote config when that is enabled, and otherwise from the default.
 */
using UnityEngine;

public class ButtonLoadUrl : MonoBehaviour 
{
	// Key of the URL in the remote config
    public string configStringId;
    public bool loadFromRemoteConfig;
    public string defaultUrl = "http://www.gamestudio.example/";
	
	
    void OnButtonClick() 
	{
		Debug.Log("Loading URL: " + GetUrl());
        WebPageView.instance.showWebPage(GetUrl());
    }

    private string GetUrl()
    {
        if (loadFromRemoteConfig)
        {
            // Falls back to defaultUrl when the config has no entry under configStringId.
            return RemoteConfig.config.GetString(configStringId, defaultUrl);
        }
        else
        {
            return defaultUrl;
        }
    }
}
