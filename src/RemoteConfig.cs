using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The settings tables the game reads. Each table is the copy last downloaded from the server
/// when there is one, else the defaults shipped in Resources under the table's name.
/// </summary>
public class RemoteConfig : MonoBehaviour
{
	public string remoteConfigBaseName = "config";
	
	private Dictionary<string, Properties> _tables = new Dictionary<string, Properties>();
	
	private static RemoteConfig _instance;
	
	public static RemoteConfig instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(RemoteConfig)) as RemoteConfig;
			}
			if(_instance == null)
			{
				GameObject obj = new GameObject("RemoteConfig");
				_instance = obj.AddComponent<RemoteConfig>();
				DontDestroyOnLoad(obj);
			}
			return _instance;
		}
	}
	
	public static Properties config
	{
		get { return instance.Get(instance.remoteConfigBaseName); }
	}
	
	public int version
	{
		get { return Persistence.GetInt(savedKey(remoteConfigBaseName) + "-version"); }
	}
	
	private static string savedKey(string name)
	{
		return "RemoteConfig-" + name;
	}
	
	public Properties Get(string name)
	{
		if(!_tables.ContainsKey(name))
		{
			string json = Persistence.HasKey(savedKey(name)) ? Persistence.GetString(savedKey(name)) : (Resources.Load(name) as TextAsset).text;
			_tables[name] = new Properties((Hashtable)FruitPop.MiniJSON.jsonDecode(json));
		}
		return _tables[name];
	}
	
	/// <summary>
	/// Drops the tables in memory and reads the main one again.
	/// </summary>
	public void ReadConfig()
	{
		_tables.Clear();
		Get(remoteConfigBaseName);
	}
	
	/// <summary>
	/// Fetches the live config and keeps it whatever its version.
	/// </summary>
	public void DownloadNewConfig()
	{
		RequestConfig(true);
	}
	
	/// <summary>
	/// Fetches the live config and keeps it only if its version is newer than ours.
	/// </summary>
	public void CheckForNewConfig()
	{
		RequestConfig(false);
	}
	
	private void RequestConfig(bool keepAnyVersion)
	{
		Hashtable form = new Hashtable();
		form.Add("action", "get_config");
		form.Add("name", remoteConfigBaseName);
		form.Add("version", version.ToString());
		form.Add("udid", UniqueDeviceIdentifier.instance.deviceIdentifier);
		form.Add("ugdid", UniqueDeviceIdentifier.instance.globalDeviceIdentifier);
		form.Add("rand", UnityEngine.Random.Range(111111, 999999).ToString());
		
		string query = SafeHTTP.QueryFromHashtable(form) + "&hash=" + SafeHTTP.GenerateHash(form, TimeManager.hashSalt, TimeManager.hashOffset);
		string url = AppSettings.Instance.ApiHostUrl + "?" + query;
		SafeHTTP.instance.request(SafeHTTPMethod.GET, url, 10f, delegate(SafeHTTPResult result)
		{
			OnConfigReceived(result, keepAnyVersion);
		});
	}
	
	private void OnConfigReceived(SafeHTTPResult result, bool keepAnyVersion)
	{
		Hashtable reply = result.timeout ? null : FruitPop.MiniJSON.jsonDecode(result.text) as Hashtable;
		if(reply == null || !(reply["config"] is Hashtable))
		{
			Debug.LogWarning("RemoteConfig: no config received");
			return;
		}
		
		int newVersion = Convert.ToInt32(reply["version"]);
		if(!keepAnyVersion && newVersion <= version)
		{
			return;
		}
		
		Debug.Log("RemoteConfig: keeping " + remoteConfigBaseName + "-" + newVersion);
		Persistence.SetString(savedKey(remoteConfigBaseName), System.Text.Json.JsonSerializer.Serialize(reply["config"]));
		Persistence.SetInt(savedKey(remoteConfigBaseName) + "-version", newVersion);
		Persistence.Save();
		_tables[remoteConfigBaseName] = new Properties((Hashtable)reply["config"]);
	}
}
