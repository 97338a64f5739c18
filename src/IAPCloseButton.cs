/*
 * On press, pops the top panel off FlowManager's stack unless it is the last one.
 */
using UnityEngine;

public class IAPCloseButton : MonoBehaviour
{
	public EZUIPanel iapScreenPanel;
	public BoostManager boostManager;
	
	public void OnButtonPressed()
	{
		FlowManager.instance.popPanel();
	}
}
