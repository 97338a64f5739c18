/*
 * On screens narrower than the default aspect ratio, this shrinks the orthographic camera size.
 */
using UnityEngine;

public class CameraAutoSizer : MonoBehaviour
{	
	private float defaultSize;
	
	void Awake() {
		defaultSize = Camera.main.orthographicSize;
		Resize();
	}
	
	/// <summary>
	/// Always divides the size captured in Awake, so repeated calls do not compound. On wider
	/// screens the size is left as it is.
	/// </summary>
	public void Resize() {		
		if(Device.aspectRatio < Rendering.defaultAspectRatio) {
			camera.orthographicSize = defaultSize / Rendering.adjustedAspectRatio;
		}
	}
}
