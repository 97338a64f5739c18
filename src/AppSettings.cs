using System.Collections;
using UnityEngine;

/// <summary>
/// Settings read once from the AppSettings file in Resources.
/// </summary>
public class AppSettings
{
	private static AppSettings _instance;

	//  The game server's address; callers append "?" and their query to it
	public string ApiHostUrl;

	public static AppSettings Instance
	{
		get
		{
			if (_instance == null)
			{
				TextAsset asset = Resources.Load("AppSettings") as TextAsset;
				Hashtable settings = (Hashtable)FruitPop.MiniJSON.jsonDecode(asset.text);
				_instance = new AppSettings();
				_instance.ApiHostUrl = (string)settings["ApiHostUrl"];
			}
			return _instance;
		}
	}
}
