/*
 * Acts as the GameScreen for the language panel: Escape pops it off FlowManager's stack. Update
 * calls UpdateInfo once each time the current panel becomes "Language Screen", and resets when the
 * panel changes. Log prints only when verbose is set.
 */
using UnityEngine;

public class LanguageManager : MonoBehaviour, GameScreen 
{
	public bool verbose = false;
	
	void Start()
	{
		UpdateInfo();
	}

	bool _updated = false;
	void Update() 
	{
		if(!_updated && isOnLanguageScreen)
		{
			_updated = true;
			UpdateInfo();
		}
		else if(_updated && !isOnLanguageScreen)
		{
			_updated = false;
		}
	}
	
	private bool isOnLanguageScreen
	{
		get
		{
			// Compares against the panel manager's spaced panel name, not the no-space name from
			// getPanelName.
			return FlowManager.instance && FlowManager.instance.currentPanelName == "Language Screen";
		}
	}
	
	
	private void UpdateInfo()
	{
		
	}
	
	public void userPressedEscape()
	{
		Log("userPressedEscape");
		FlowManager.instance.popPanel();
	}
	
	public void appEnteredForeground()
	{
		Log("appEnteredForeground");
	}
	
	public void servePanel()
	{
	}
	
	public void unservePanel()
	{
	}
	
	private void Log(string text)
	{
		if(verbose)
		{
			Debug.Log("LanguageManager::Log " + gameObject.name + " is " + text);
		}
	}
}
