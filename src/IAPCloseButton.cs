using UnityEngine;

public class IAPCloseButton : MonoBehaviour
{
	public EZUIPanel iapScreenPanel;
	public BoostManager boostManager;
	
	public void OnButtonPressed()
	{
		// Dismisses the panel directly, so the FlowManager stack still lists it as open.
		iapScreenPanel.Dismiss();
	}
}
