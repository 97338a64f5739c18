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
	}

    override public void execute()
    {
		sendBragAnalytics("cameraroll_brag");
        _bragSystem.getPhoto(this);
        // Marked complete at once, because getPhoto saves to the gallery without calling back.
        _isComplete = true;
        _bragSystem.currentCommandFinished();
    }
}
