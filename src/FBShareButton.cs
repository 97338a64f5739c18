using UnityEngine;

/// <summary>
/// Shares the last score on Facebook. Without a session it logs in first; MainMenuManager presses
/// the button again once the login comes back on the completion screen.
/// </summary>
public class FBShareButton : MonoBehaviour
{
	private static FBShareButton _instance;
	
	public static FBShareButton instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(FBShareButton)) as FBShareButton;
			}
			return _instance;
		}
	}
	
	public void OnButtonPressed()
	{
		if(!FacebookFacade.instance.IsSessionValid())
		{
			FacebookFacade.instance.LoginWithReadPermissions();
			return;
		}
		
		TellAFriendMessage message = new TellAFriendMessage();
		message.caption = Translations.Xlat("checkoutsms").Replace("{score}", SpectrumGlobalRules.instance.lastScore.ToString("n0"));
		TellAFriend.sendMessage(TellAFriendMethods.FacebookPost, message);
	}
}
