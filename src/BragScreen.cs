using UnityEngine;
using System.Collections;

/// <summary>
/// Share screen: hides UI for a screenshot of the score, then plays a flash and restores it.
/// </summary>
public class BragScreen : MonoBehaviour 
{
	// object controlling screenshot buffer
	BragSystem _bragSystem;
	
	public BragPhotoObjectLoader photoLoader;
	
	// array of objects that should be hidden during screenshot
	public Transform[] screenshotObjectsToHide;
	
	public Pulses cameraFlash;
	public GameObject logo;
	public float logoTargetY;
	
	public Transform[] bragButtons;
	
	// Initializes social share window
	public void initialize(int score)
	{	
		// A new BragSystem is added on each call; OnDestroy removes handlers only from the latest
		// one.
		_bragSystem = (BragSystem) gameObject.AddComponent(typeof(BragSystem));
	
		// initialize with score
		_bragSystem.initialize(score, photoLoader);
	
		// register callbacks for button events
		
		// notif for showing this window and taking the screenshot
		_bragSystem.beginScreenshot += beginScreenshot;
	
		// notif for "self-disclosing" window after completing screenshot, social share completed, etc
		_bragSystem.endScreenshot += endScreenshot;
	
		// notif for getting all assets ready
		_bragSystem.prepareForScreenShot += willBeginScreenshot;
	
		// notif for "stopping" this mask/window from continuing if user cancels out of process
		_bragSystem.cancelScreenShot += cancelScreenShot;
	
		// shift the first two buttons by half the distance between them
		float xDelta = bragButtons[1].position.x - bragButtons[0].position.x;
		
		Vector3 position = bragButtons[0].localPosition;
		position.x += xDelta * 0.5f;
		bragButtons[0].localPosition = position;
		
		position = bragButtons[1].localPosition;
		position.x += xDelta * 0.5f;
		bragButtons[1].localPosition = position;
		
		// hide 3rd button (no sharing images)
		bragButtons[2].gameObject.SetActive(false);
	}

	// deregister anything if we're removing this object (reassigning a new reference)
	void OnDestroy () {
		if(_bragSystem != null) {
			_bragSystem.beginScreenshot -= beginScreenshot;
			_bragSystem.endScreenshot -= endScreenshot;
			_bragSystem.prepareForScreenShot -= willBeginScreenshot;
			_bragSystem.cancelScreenShot -= cancelScreenShot;
		
			_bragSystem = null;
		}
	}
	
	void selectFacebook()
	{
		_bragSystem.brag(eBragState.BRAG_FACEBOOK);
	}
	
	void selectTwitter()
	{
		_bragSystem.brag(eBragState.BRAG_TWITTER);
	}
	
	void selectSMS()
	{
		_bragSystem.brag(eBragState.BRAG_SMS);
	}
	
	void selectCameraRoll()
	{
		_bragSystem.brag(eBragState.BRAG_CAMERAROLL);	
	}
	
	void showFlash()
	{
		Vector3 position = cameraFlash.transform.localPosition;
		position.z = -550;
		cameraFlash.transform.localPosition = position;
		cameraFlash.Pulse();
	}
	
	void hideFlash()
	{
		Vector3 position = cameraFlash.transform.localPosition;
		position.z = 100;
		cameraFlash.transform.localPosition = position;
	}
	
	void willBeginScreenshot()
	{
		Debug.Log("Will Begin Screenshot");
		
		// hide assets/objects that should not be apart of the captured scene		
		foreach(Transform t in screenshotObjectsToHide) {
			t.gameObject.SetActive(false);
		}
		
		Vector3 position = logo.transform.localPosition;
		position.y = logoTargetY;
		logo.transform.localPosition = position;
		
	}
	
	void beginScreenshot()
	{
		Debug.Log("Begin Screenshot");
		
		AudioManager.Play("fruit_cheer");
	}
	
	void endScreenshot()
	{
		Debug.Log("End Screenshot");
		
		StartCoroutine("endScreenshotDelay");
	}
	
	void cancelScreenShot()
	{
		Debug.Log ("Cancel Screenshot");
		
		resetScreen();
	}
	
	void resetScreen()
	{
		foreach(Transform t in screenshotObjectsToHide) {
			t.gameObject.SetActive(true);
		}
		
		// hide 3rd button (no sharing images)
		bragButtons[2].gameObject.SetActive(false);
		
		// hide logo
		Vector3 position = logo.transform.localPosition;
		// Moved far below the view rather than deactivated.
		position.y = -100000f;
		logo.transform.localPosition = position;
			
		hideFlash();
	}
	
	IEnumerator endScreenshotDelay()
	{
		// Short wait before the flash, then the screen is restored a second later.
		yield return new WaitForSeconds(0.5f);
		
		showFlash();
		
		AudioManager.Play("camera_shutter");
		
		yield return new WaitForSeconds(1.0f);
		
		resetScreen();
	}
}
