using UnityEngine;

/// <summary>
/// Screen figures in UI units, laid out for a 320x480 portrait screen: narrower screens keep the
/// width and grow taller. Hiding an object switches off its renderers and its children's, so its
/// scripts keep running.
/// </summary>
public static class Rendering
{
	public static float defaultAspectRatio = 320f / 480f;
	
	public static float adjustedAspectRatio
	{
		get { return Device.aspectRatio / defaultAspectRatio; }
	}
	
	public static float screenHeight
	{
		get { return adjustedAspectRatio < 1f ? 480f / adjustedAspectRatio : 480f; }
	}
	
	public static float screenWidth
	{
		get { return screenHeight * Device.aspectRatio; }
	}
	
	public static float adjustedScale
	{
		get { return Screen.height / screenHeight; }
	}
	
	public static void HideObject(GameObject obj)
	{
		SetVisible(obj, false);
	}
	
	public static void HideObject(Transform obj)
	{
		SetVisible(obj.gameObject, false);
	}
	
	public static void ShowObject(Transform obj)
	{
		SetVisible(obj.gameObject, true);
	}
	
	private static void SetVisible(GameObject obj, bool visible)
	{
		foreach(Renderer r in obj.GetComponentsInChildren<Renderer>())
		{
			r.enabled = visible;
		}
	}
}
