/*
 * Screen controller for a Facebook connect prompt. Escape and skip return to the play screen
 * through FlowManager. The connect action switches to the Facebook user flow when a session
 * already counts as connected; otherwise it starts a read-permission login and returns to the play
 * screen without waiting for the login. Awake stores the component in a static accessor, so
 * instance returns the last one awakened.
 */
using UnityEngine;
#pragma warning disable 0219
#pragma warning disable 0162
public class FacebegManager : MonoBehaviour, GameScreen
{
    public EZUIPanel fbScreenPanel;
    public EZUIButton yesFBConnectButton;
    public EZUIButton cancelFBButton;
    
    private static FacebegManager _instance = null;
    
    public static FacebegManager instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    private void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition)
    {
        begin();
        // The method is found by its name string at run time, so renaming
        // refreshTransitionDelegate breaks this call without a compile error.
        Invoke("refreshTransitionDelegate", 0.5f);
    }

    private void refreshTransitionDelegate()
    {
        fbScreenPanel.AddTempTransitionDelegate(TransitionCompleteDelegate);
    }

    public void begin()
    {
    }

    void Update()
    {
    }
    
    public void userPressedEscape()
    {
        Debug.Log("**************Supposed to go back to main flow");
        FlowManager.instance.resetWithPlayScreen();
    }
    
    public void appEnteredForeground()
    {
    }

    public void skip()
    {
        Debug.Log("FacebegManager::skip");
        FlowManager.instance.resetWithPlayScreen();
    }
    
    public void FBconnect()
    {
        Debug.Log("FacebegManager::FBconnect");
        // isFacebookConnected is a cached check refreshed at most every three seconds, so a login
        // finished moments ago can still read as disconnected.
        if (FacebookTournament.isFacebookConnected)
        {
            Debug.Log("Now facebook connected");
            FlowManager.instance.setFlow(FlowManagerFlows.FacebookUser);            
        }
        else
        {
            Debug.Log("FacebegManager::FBconnect is now logging in");
            FacebookFacade.instance.LoginWithReadPermissions();
            FlowManager.instance.resetWithPlayScreen();
        }
    }

    public void servePanel()
    {
    }
    
    public void unservePanel()
    {
    }
}
