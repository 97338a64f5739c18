/*
 * Every call goes straight to PlayerPrefs, so all values share one store and Save writes them all.
 * Only GetBool, SetBool, GetDouble and SetDouble change the form in which a value is kept.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// The PlayerPrefs store under one name, with bools (kept as 1 or 0) and doubles (kept as text)
/// added.
/// </summary>
public static class Persistence
{
	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}
	
	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}
	
	public static void Save()
	{
		PlayerPrefs.Save();
	}
	
	public static int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}
	
	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}
	
	public static float GetFloat(string key)
	{
		return PlayerPrefs.GetFloat(key);
	}
	
	public static float GetFloat(string key, float defaultValue)
	{
		return PlayerPrefs.GetFloat(key, defaultValue);
	}
	
	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
	}
	
	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key);
	}
	
	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}
	
	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}
	
	public static bool GetBool(string key)
	{
		// Any non-zero int reads as true; a missing key reads as 0 and so as false.
		return PlayerPrefs.GetInt(key) != 0;
	}
	
	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
	
	public static double GetDouble(string key)
	{
		// A missing key parses the default "0" to 0.0. The invariant culture keeps the decimal
		// point the same whatever the device locale.
		return double.Parse(PlayerPrefs.GetString(key, "0"), CultureInfo.InvariantCulture);
	}
	
	public static void SetDouble(string key, double value)
	{
		// The round-trip format "R" writes enough digits that GetDouble reads back the same value.
		PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
	}
}
