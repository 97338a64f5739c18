/*
 * Finds the scene's WebPageView on first access and opens a URL through
 * EtceteraAndroid.showWebView, passing an empty string first.
 */
using UnityEngine;

public class WebPageView : MonoBehaviour {
    private static WebPageView _instance;

    public static WebPageView instance
    {
        get
        {
            if(_instance == null)
				_instance = FindObjectOfType(typeof(WebPageView)) as WebPageView;
            
            return _instance;
        }
    }

	public void showWebPage(string url)
	{
		EtceteraAndroid.showWebView("", url);
    }
}
