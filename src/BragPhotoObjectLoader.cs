/*
 * Captures the screen and hands the result to a photo command. takePhoto starts a coroutine that
 * waits for the end of the frame, reads the screen pixels into a texture and writes them as a PNG
 * to persistent storage. It then fills the photo's texture, path and bytes and calls the command's
 * postPhoto.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class BragPhotoObjectLoader : MonoBehaviour
{
    /// <summary>
    /// Created once in Start and reused, so each capture overwrites the same object that BragSystem
    /// may already hold.
    /// </summary>
    public BragPhotoObject photo;

    void Start()
    {
        photo = new BragPhotoObject();
    }

    void OnDestroy()
    {
        photo = null;
    }

    public IEnumerator loadPhoto(BragPhotoPostCommand cmd)
    {
        // ReadPixels needs the finished frame, so the capture waits for the end of the frame.
        yield return new WaitForEndOfFrame();

		string screenShotFile = Application.persistentDataPath + "/score_screenshot.png";
		Texture2D screenShotImage = new Texture2D(0, 0, TextureFormat.RGB24, false);
		screenShotImage.Resize(Device.screenWidth, Device.screenHeight);
		screenShotImage.ReadPixels(new Rect(0, 0, Device.screenWidth, Device.screenHeight), 0, 0);
		screenShotImage.Apply();

		byte[] bytes = screenShotImage.EncodeToPNG();

		if (File.Exists(screenShotFile))
		{
			File.Delete(screenShotFile);
		}

		File.WriteAllBytes(screenShotFile, bytes);

		while(true)
		{
			if(File.Exists(screenShotFile))
			{
                photo.bytes = bytes;
				photo.url = screenShotFile;
				photo.img = screenShotImage;

                cmd.postPhoto(photo);
				break;
			}
		}

        yield return null;
    }

    public void takePhoto(BragPhotoPostCommand cmd)
    {
        StartCoroutine(loadPhoto(cmd));
    }

}
