/*
 * Runs one brag action at a time for a given score. brag builds the command for the requested
 * state, raises prepareForScreenShot and executes it. Commands later call currentCommandFinished
 * or currentCommandCancelled, which drop the command and raise endScreenshot or cancelScreenShot
 * so listeners can restore the screen. getPhoto serves photo commands, capturing through the
 * loader passed to initialize.
 */
using UnityEngine;
using System.Collections.Generic;

public class BragSystem : MonoBehaviour
{
	public event System.Action endScreenshot;
	public event System.Action beginScreenshot;
	public event System.Action prepareForScreenShot;
	public event System.Action cancelScreenShot;

	int _score;
    eBragState _state;
    BragPhotoObjectLoader _photoLoader;
    BragCommand _bragCommand;
    BragPhotoObject _photo;
	
    /// <summary>
    /// Must run before brag; it also clears any cached photo, so the next capture is fresh.
    /// </summary>
    public void initialize(int score, BragPhotoObjectLoader loader)
    {
        _score = score;
        _bragCommand = null;
		_photo = null;
		_photoLoader = loader;
    }

    public int getScore()
    {
        return _score;
    }

    /// <summary>
    /// Sets each object's z to zBegin plus its index, e.g. zBegin 10 puts three objects at 10, 11
    /// and 12.
    /// </summary>
    void orderZDescending(float zBegin, List<GameObject> objects)
    {
        for (int i = 0; i < objects.Count; i++)
        {
            GameObject obj = objects[i];
            Vector3 position = obj.transform.localPosition;
            position.z = zBegin + i;
            obj.transform.localPosition = position;
        }
    }

    /// <summary>
    /// The state is stored so that getPhoto can choose how to capture.
    /// </summary>
    public void brag(eBragState state)
    {
        _state = state;
        switch (state)
        {
            case eBragState.BRAG_FACEBOOK:
                _bragCommand = new BragFacebookCommand(this);
                break;
            case eBragState.BRAG_TWITTER:
                _bragCommand = new BragTwitterCommand(this);
                break;
            case eBragState.BRAG_SMS:
                _bragCommand = new BragSMSCommand(this);
                break;
            case eBragState.BRAG_CAMERAROLL:
                _bragCommand = new BragCameraRollCommand(this);
                break;
        }

        if (_bragCommand == null)
        {
            return;
        }

		// Raised before execute so the screen is prepared before any command captures it.
		if(prepareForScreenShot != null)
			prepareForScreenShot();
        _bragCommand.execute();
    }

    public void currentCommandFinished()
    {
        _bragCommand = null;
		if(endScreenshot != null)
			endScreenshot();
    }

    public void currentCommandCancelled()
    {
        _bragCommand = null;
		if(cancelScreenShot != null)
			cancelScreenShot();
    }

    /// <summary>
    /// These two raise the screenshot events without touching the current command, for commands
    /// that leave and re-enter the screenshot flow, such as the Facebook login.
    /// </summary>
    public void forceCancelScreenShot()
    {
		if(cancelScreenShot != null)
			cancelScreenShot();
    }

    public void forcePrepareScreenShot()
    {
		if(prepareForScreenShot != null)
			prepareForScreenShot();
    }

    /// <summary>
    /// Camera roll takes a fresh screenshot, which the command saves to the gallery. Other states
    /// take one screenshot per initialize and reuse it for later commands.
    /// </summary>
    public void getPhoto(BragPhotoPostCommand cmd)
    {
		if(beginScreenshot != null)
			beginScreenshot();

		if (_state == eBragState.BRAG_CAMERAROLL)
		{
            // saving to camera roll
            _photoLoader.takePhoto( cmd );
		}
        // photo has not been taken yet
        else if (_photo == null)
        {
            _photoLoader.takePhoto( cmd );
            // Caches the loader's photo object, which the coroutine fills after the frame ends;
            // later commands receive it directly.
            _photo = _photoLoader.photo;
        }
        else
        {
            cmd.postPhoto(_photo);
        }
    }
}
