/*
 * Posts the score screenshot to Twitter. The constructor subscribes to the Twitter login and
 * request events, and the finalizer unsubscribes from them. If not logged in, execute logs in
 * first; a successful login sends analytics and requests the photo, and postPhoto uploads it with
 * the translated message. Request success reports finished to BragSystem, and login or request
 * failure reports cancelled.
 */
using UnityEngine;

public class BragTwitterCommand : BragPhotoPostCommand
{
	string _message = Translations.Xlat("checkoutwit");
	
    public BragTwitterCommand(BragSystem bragSystem)
        : base(bragSystem)
    {
        TwitterManager.loginSucceededEvent += this.loginSucceeded;
        TwitterManager.loginFailedEvent += this.loginFailed;
        TwitterManager.requestDidFinishEvent += this.postSucceeded;
        TwitterManager.requestDidFailEvent += this.postFailed;
		
		Debug.Log("INIT BRAG TWITTER COMMAND");
    }

    ~BragTwitterCommand()
    {
        TwitterManager.loginSucceededEvent -= this.loginSucceeded;
        TwitterManager.loginFailedEvent -= this.loginFailed;
        TwitterManager.requestDidFinishEvent -= this.postSucceeded;
        TwitterManager.requestDidFailEvent -= this.postFailed;
    }

    private void login()
    {
		Debug.Log("ATTEMPTING TO LOGIN");
        TwitterAndroid.showLoginDialog(false);
    }
	
	override public void postPhoto(BragPhotoObject photo)
	{
		Debug.Log("POSTING PHOTO...");
		TwitterAndroid.postStatusUpdate(_message, photo.bytes);
	}
	
    private void post()
    {
		Debug.Log("POSTING TO TWITTER..");
        sendBragAnalytics("twitter_brag");
        _bragSystem.getPhoto(this);
    }
	
	private bool loggedIn()
	{
        return TwitterAndroid.isLoggedIn();
	}

    /// <summary>
    /// When already logged in, posting starts at once; otherwise it continues in loginSucceeded.
    /// </summary>
    override public void execute()
    {
		Debug.Log("EXECUTING TWITTER COMMAND");
        if (!loggedIn())
        {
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

    /// <summary>
    /// Login and post failures both end here, so BragSystem raises cancelScreenShot.
    /// </summary>
    private void failed()
    {
        _isComplete = true;
        _bragSystem.currentCommandCancelled();
    }

    #region Events

	// prime31 event
    private void loginSucceeded(string username = null)
    {
        Debug.Log("Successfully logged in to Twitter");
        sendBragAnalytics("twitter_login");

        post();
    }

	// prime31 event
	private void loginFailed(string error=null)
    {
        Debug.Log("Twitter login failed: " + error);
        failed();
    }

	// prime31 event
    private void postSucceeded(object obj = null)
    {
        Debug.Log("Successfully posted to Twitter");
        finish();
    }

	// prime31 event
	private void postFailed(string error)
    {
        Debug.Log("Twitter post failed: " + error);
        failed();
    }
    #endregion
}
