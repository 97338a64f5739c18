using System;
using UnityEngine;

/// <summary>
/// The game's one way into the Facebook plug-in: session, login and publish permission.
/// </summary>
public class FacebookFacade
{
	private static FacebookFacade _instance;

	public static FacebookFacade instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new FacebookFacade();
			}
			return _instance;
		}
	}

	private Action _reauthorizeCallback;

	public void init(string appId)
	{
		FacebookAndroid.init();
	}

	public void LoginWithReadPermissions()
	{
		FacebookAndroid.loginWithReadPermissions(new string[] { "public_profile", "user_friends" });
	}

	public bool IsSessionValid()
	{
		return FacebookAndroid.isSessionValid();
	}

	public bool HasPublishPermissions
	{
		get
		{
			return FacebookAndroid.getSessionPermissions().Contains("publish_actions");
		}
	}

	// asked once per install, whatever the answer was
	public bool HasAskedForPublishPermission
	{
		get
		{
			return PlayerPrefs.GetInt("FacebookAskedForPublishPermission", 0) == 1;
		}
	}

	/// <summary>
	/// The callback runs once the permission is granted.
	/// </summary>
	public void ReauthorizeWithPublishPermissions(Action callback)
	{
		PlayerPrefs.SetInt("FacebookAskedForPublishPermission", 1);
		PlayerPrefs.Save();

		_reauthorizeCallback = callback;
		FacebookManager.reauthorizationSucceededEvent += OnReauthorized;
		FacebookAndroid.reauthorizeWithPublishPermissions(new string[] { "publish_actions" });
	}

	private void OnReauthorized()
	{
		FacebookManager.reauthorizationSucceededEvent -= OnReauthorized;

		Action callback = _reauthorizeCallback;
		_reauthorizeCallback = null;
		callback();
	}

	public void Logout()
	{
		FacebookAndroid.logout();
	}
}
