/*
 * Only writes log lines about loading and unloading fonts for the current Translations language;
 * no resources are touched here.
 */
using UnityEngine;

public static class FontManager
{
	public static void LoadCurrentFontResources()
	{
		Debug.Log("FontManager: loading fonts for " + Translations.Language);
	}
	
	public static void UnloadUnusedFontResources()
	{
		Debug.Log("FontManager: unloading fonts not used by " + Translations.Language);
	}
}
