using UnityEngine;

/// <summary>
/// Saves the score screen to the gallery; no post is made.
/// </summary>
public class BragCameraRollCommand : BragPhotoPostCommand
{
    public BragCameraRollCommand(BragSystem bragSystem) : base(bragSystem)
    {
        
    }
	
	override public void postPhoto(BragPhotoObject photo)
	{
		EtceteraAndroid.saveImageToGallery(photo.url, "Fruit Pop High Score");
	}

    override public void execute()
    {
		sendBragAnalytics("cameraroll_brag");
        _bragSystem.getPhoto(this);
        // Marked complete at once; the screenshot reaches postPhoto, which saves it, before the
        // screen is restored.
        _isComplete = true;
        _bragSystem.currentCommandFinished();
    }
}
