// Stands in for the In-App Fuel SDK: its settings are off, so no slot is ever due; a slot shown prints.
using UnityEngine;

public class InAppFuelSettings
{
	public bool enabled = false;

	public static InAppFuelSettings Get()
	{
		return new InAppFuelSettings();
	}
}

public static class InAppFuelController
{
	public static bool CheckToShowSlot()
	{
		return false;
	}

	public static void ShowSlot()
	{
		Debug.Log( "[InAppFuel] show slot" );
	}
}
