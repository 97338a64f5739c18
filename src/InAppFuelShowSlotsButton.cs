/*
 * Destroys itself at Awake when in-app fuel is disabled; otherwise a slot button press shows the
 * fuel slot.
 */
using UnityEngine;

public class InAppFuelShowSlotsButton : MonoBehaviour
{
	private void Awake()
	{
		InAppFuelSettings settings = InAppFuelSettings.Get();
		if ( !settings.enabled )
		{
			DestroyImmediate( gameObject );
		}
	}
	
	private void OnSlotButtonPress()
	{
		InAppFuelController.ShowSlot();
	}
}
