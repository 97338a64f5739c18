/*
 * On press, finds the scene's StoreManager and asks it to load its inventory.
 */
using UnityEngine;

public class GetMoreButton : MonoBehaviour
{
	public void OnButtonPressed()
	{
		StoreManager manager = (StoreManager)FindObjectOfType(typeof(StoreManager));
		manager.MakeSureInventoryLoaded();
	}
}
