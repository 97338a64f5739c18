// Stands in for the Upsight plug-in: a content request prints.
using System.Collections.Generic;
using UnityEngine;

public static class Upsight
{
	public static void sendContentRequest( string placementId, bool showsOverlayImmediately, bool shouldAnimate, Dictionary<string, string> dimensions )
	{
		Debug.Log( "[Upsight] content request " + placementId );
	}
}
