/*
 * Posts the score screenshot to Facebook. With a valid session, execute posts at once. Otherwise
 * it cancels the pending screenshot, subscribes to the login events and starts a read-permission
 * login. When the session opens, it requests publish permissions if they have not been asked for,
 * then unsubscribes, restores the screenshot setup and requests the photo; postPhoto posts it and
 * reports completion. Login or dialog failure unsubscribes and reports cancellation.
 */
using UnityEngine;
using Prime31;

public class BragFacebookCommand : BragPhotoPostCommand
{
	/// <summary>
	/// Fallback text used when remote config has no fb-photo-post message.
	/// </summary>
	string _message = Translations.Xlat("checkout");
	
    public BragFacebookCommand(BragSystem bragSystem)
	:base(bragSystem)
    {	
    }

    ~BragFacebookCommand()
    {
    }

    private void login()
    {
        Debug.Log("BragFacebookCommand::login");
        FacebookManager.sessionOpenedEvent += facebookLogin;
        FacebookManager.loginFailedEvent += facebookLoginFailed;
        FacebookManager.dialogFailedEvent += facebookLoginFailed;

        FacebookFacade.instance.LoginWithReadPermissions();

        // Counts the login attempt here; facebookLogin raises the count again when the session
        // opens.
        PlayerData.instance.FacebookConnectCount++;
    }
	
    private void post()
    {
        sendFBAnalytics("Brag_Button");
        _bragSystem.getPhoto(this);
    }

	override public void postPhoto(BragPhotoObject photo)
	{
        Facebook.instance.postImage(photo.bytes, RemoteConfig.config.GetProperties("messages").GetString("fb-photo-post", _message), null); 
        _isComplete = true;
        _bragSystem.currentCommandFinished();
	}

    override public void execute()
    {
        if(!FacebookFacade.instance.IsSessionValid())
        {
            _bragSystem.forceCancelScreenShot();
            login();
        }
        else
        {
            post();
        }
    }

    private void finish()
    {
        _isComplete = true;
        _bragSystem.currentCommandFinished();
    }

    private void facebookLogin()
    {
        // Passes itself as the callback, so it runs again after the publish request; once
        // permission is held or has been asked for, it continues below.
        if (!FacebookFacade.instance.HasPublishPermissions && !FacebookFacade.instance.HasAskedForPublishPermission)
        {
            FacebookFacade.instance.ReauthorizeWithPublishPermissions(this.facebookLogin);
            return;
        }
        
        // Removing the handlers here keeps a later session event from posting a second time.
        FacebookManager.sessionOpenedEvent -= facebookLogin;
        FacebookManager.loginFailedEvent -= facebookLoginFailed;
        FacebookManager.dialogFailedEvent -= facebookLoginFailed;

        Debug.Log("BragFacebookCommand::facebookLogin");
        PlayerData.instance.FacebookConnectCount++;
        // Restores the screenshot setup that execute cancelled before logging in.
        _bragSystem.forcePrepareScreenShot();

        post();
    }

    private void facebookLoginFailed(P31Error error=null)
    {
        FacebookManager.sessionOpenedEvent -= facebookLogin;
        FacebookManager.loginFailedEvent -= facebookLoginFailed;
        FacebookManager.dialogFailedEvent -= facebookLoginFailed;

        _isComplete = true;
        _bragSystem.currentCommandCancelled();
    }
}
