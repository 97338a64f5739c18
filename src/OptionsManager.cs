/*
 * Options panel that ties the music and effects sliders and three toggle buttons to stored
 * settings. Slider moves and toggle changes are written to Persistence as they happen.
 * LoadSettings copies stored values back into the controls each time the panel finishes a
 * transition. The Facebook, language and support buttons have their positions cached in Start, and
 * updateFaceBook rearranges them by session state.
 */
using UnityEngine;

public class OptionsManager : MonoBehaviour, GameScreen {
	
	public EZUISlider musicSlider;
	public EZUISlider fxSlider;
	
	public UIStateToggleBtn tournamentButton;
	public UIStateToggleBtn remindersButton;
	public UIStateToggleBtn soloTournamentUsersBottom;
	
	public EZUIPanel optionsPanel;
	
	public GameObject facebookButton;
	public GameObject languageButton;
	public GameObject supportButton;
	
	Vector3 cachedFBPos;
	Vector3 cachedLGPos;
	Vector3 cachedSBPos;

	void updateFaceBook()
	{
		// Without a valid session, the Facebook button is moved to z = 1000 and the support button
		// takes its x while keeping its cached y and z. With a session, all three cached positions
		// are restored.
		if(!FacebookFacade.instance.IsSessionValid()) {

			Vector3 newLocalPos = facebookButton.transform.localPosition;
			newLocalPos.z = 1000;
			facebookButton.transform.localPosition = newLocalPos;
			
			Vector3 newBottomPos = cachedSBPos;
			newBottomPos.x = newLocalPos.x;
			
			supportButton.transform.localPosition = newBottomPos;
		}
		else
		{
			facebookButton.transform.localPosition = cachedFBPos;
			supportButton.transform.localPosition = cachedSBPos;
			languageButton.transform.localPosition = cachedLGPos;
		}
	}
	
	void Start()
	{
		musicSlider.SetInputDelegate(OnMusicSliderInput);
		fxSlider.SetInputDelegate(OnFxSliderInput);
		
		tournamentButton.SetValueChangedDelegate(OnTournamentNotificationsValueChanged);
		remindersButton.SetValueChangedDelegate(OnReminderNotificationsValueChanged);
		soloTournamentUsersBottom.SetValueChangedDelegate(OnAlwaysShowSoloTournamentUsersValueChanged);
		optionsPanel.AddTempTransitionDelegate( TransitionCompleteDelegate );
		
		// updateFaceBook reads these cached positions, so it must not run before Start.
		cachedFBPos = facebookButton.transform.localPosition;
		cachedSBPos = supportButton.transform.localPosition;
		cachedLGPos = languageButton.transform.localPosition;
	}
	
	void OnDestroy()
	{
		musicSlider.RemoveInputDelegate(OnMusicSliderInput);
		fxSlider.RemoveInputDelegate(OnFxSliderInput);
		
		tournamentButton.RemoveValueChangedDelegate(OnTournamentNotificationsValueChanged);
		remindersButton.RemoveValueChangedDelegate(OnReminderNotificationsValueChanged);
		soloTournamentUsersBottom.RemoveValueChangedDelegate(OnAlwaysShowSoloTournamentUsersValueChanged);
	}
	
	void refreshTransitionDelegate()
	{
		// The transition delegate is temporary, so it is added again after each completed
		// transition; Invoke finds this method by its name string.
		optionsPanel.AddTempTransitionDelegate( TransitionCompleteDelegate );
	}
	
	//when the options panel is loaded, sync settings with playerdata here, not in the awake() function, or it won't catch Facebook logins
	private void TransitionCompleteDelegate( UIPanelBase panel, EZTransition transition )
	{
		LoadSettings();
		
		// Re-adds the delegate 0.5 seconds later so that the next transition also reloads
		// settings.
		Invoke("refreshTransitionDelegate", 0.5f);
	}
	
	private void LoadSettings()
	{
		// Keys with no stored value leave their control unchanged; the solo-tournament toggle is
		// always read from PlayerData instead.
		if(Persistence.HasKey("MusicVolume")) musicSlider.Value = Persistence.GetFloat("MusicVolume", 0.9f);
		if(Persistence.HasKey("FxVolume")) fxSlider.Value = Persistence.GetFloat("FxVolume", 0.9f);
		if(Persistence.HasKey("TournamentNotifications")) tournamentButton.SetToggleState(Persistence.GetBool("TournamentNotifications") ? "On" : "Off");
		if(Persistence.HasKey("ReminderNotifications"))
		{
			remindersButton.SetToggleState(Persistence.GetBool("ReminderNotifications") ? "On" : "Off");
			// Applies the stored reminder choice to local notifications on every load.
			if(Persistence.GetBool("ReminderNotifications"))
			{
				LocalNotifications.enable();
			}
			else
			{
				LocalNotifications.disable();
			}
		}
		soloTournamentUsersBottom.SetToggleState( (PlayerData.instance.alwaysShowFakeTournamentUsers ? "On" : "Off"));
		
		AudioManager.SetMusicVolume(musicSlider.Value);
		AudioManager.SetFxVolume(fxSlider.Value);
		
		updateFaceBook();
	}
	
	/// <summary>
	/// Writes every setting at once; the per-control handlers below write the same keys one at a
	/// time.
	/// </summary>
	private void SavePreferences()
	{
		Persistence.SetFloat("MusicVolume", musicSlider.Value);
		Persistence.SetFloat("FxVolume", fxSlider.Value);
		Persistence.SetBool("TournamentNotifications", tournamentButton.StateName == "On" ? true : false);
		Persistence.SetBool("ReminderNotifications", remindersButton.StateName == "On" ? true : false);
		PlayerData.instance.alwaysShowFakeTournamentUsers = (soloTournamentUsersBottom.StateName == "On" ? true : false);
	}
	
	private void OnTournamentNotificationsValueChanged(IUIObject obj)
	{
		Persistence.SetBool("TournamentNotifications", tournamentButton.StateName == "On" ? true : false);
	}
	
	private void OnReminderNotificationsValueChanged(IUIObject obj)
	{
		Persistence.SetBool("ReminderNotifications", remindersButton.StateName == "On" ? true : false);
	}
	
	private void OnAlwaysShowSoloTournamentUsersValueChanged(IUIObject obj)
	{
		PlayerData.instance.alwaysShowFakeTournamentUsers = (soloTournamentUsersBottom.StateName == "On" ? true : false);
	}
	
	private void languagePick(IUIObject obj)
	{
		Debug.Log("OptionsManager::languagePick");
      	
	}
	
	#region Slider Input Events
	
	/// <summary>
	/// Volume is applied and persisted on each slider input event.
	/// </summary>
	void OnMusicSliderInput(ref POINTER_INFO ptr)
	{
		AudioManager.SetMusicVolume(musicSlider.Value);
		Persistence.SetFloat("MusicVolume", musicSlider.Value);
		
		 
	}
	
	void OnFxSliderInput(ref POINTER_INFO ptr)
	{
		AudioManager.SetFxVolume(fxSlider.Value);
		Persistence.SetFloat("FxVolume", fxSlider.Value);
	}
	
	private void logoutFacebook()
	{
		Debug.Log("OptionsManager::logoutFacebook");
		
		// After logout, the current user is cleared and the flow falls back to ReturnUser before
		// the buttons are rearranged.
		FacebookFacade.instance.Logout();
		FacebookHighscores.instance.currentUser = null;
		FlowManager.instance.setFlow(FlowManagerFlows.ReturnUser);
		
		updateFaceBook();
	}
	
	#endregion
	
	#region GameScreen Implementation
	
	/// <summary>
	/// Escape closes this panel by popping it from the flow manager.
	/// </summary>
	public void userPressedEscape()
	{
		FlowManager.instance.popPanel();
	}
	
	public void appEnteredForeground()
	{
	}
	
	public void servePanel()
	{
	}
	
	public void unservePanel()
	{
	}
	
	#endregion
}
