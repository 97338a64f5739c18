/*
 * Answers device queries with fixed values: the internet always counts as present, connected and
 * fast, loading is never slow, and the platform is Android.
 */
using UnityEngine;

public static class Device
{
	public static bool isInternetCapable()
	{
		return true;
	}
	
	public static bool isInternetConnected()
	{
		return true;
	}
	
	public static bool isInternetDetermined()
	{
		return true;
	}
	
	public static bool isInternetFast()
	{
		return true;
	}
	
	public static bool isSlowLoading()
	{
		return false;
	}
	
	public static DevicePlatform platform
	{
		get { return DevicePlatform.ANDROID; }
	}
	
	public static int screenWidth
	{
		get { return Screen.width; }
	}
	
	public static int screenHeight
	{
		get { return Screen.height; }
	}
	
	public static float aspectRatio
	{
		// Both sides are cast to float so the fraction is kept; for example, 1920 by 1080 gives
		// about 1.78 rather than 1.
		get { return (float)Screen.width / (float)Screen.height; }
	}
}
