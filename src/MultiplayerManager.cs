/*
 * Gives access to the MultiplayerManager in the scene, found by FindObjectOfType on first use and
 * cached. If none exists, instance stays null and the search runs again on the next access.
 */
using UnityEngine;

public class MultiplayerManager : MonoBehaviour
{
	private static MultiplayerManager _instance;
	
	public Player localPlayer;
	
	public static MultiplayerManager instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(MultiplayerManager)) as MultiplayerManager;
			}
			return _instance;
		}
	}
}
