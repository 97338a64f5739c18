/*
 * At Start, hides this object or shifts it by offset when the device platform equals
 * targetPlatform; otherwise it is left unchanged.
 */
using UnityEngine;

public class UIPlatformModifier : MonoBehaviour 
{
	public DevicePlatform targetPlatform;
	
	public bool hide;
	
	public Vector3 offset = Vector3.zero;

	DevicePlatform forcePlatform = DevicePlatform.ANDROID;
		
	void Start ()
	{
		bool forceAndroid = false;
		
		if( Device.platform == targetPlatform || forceAndroid == true )
		{
			if ( hide )
			{
				Rendering.HideObject(gameObject);
			}
			else
			{
				transform.localPosition += offset;
			}
		}
		
	}
	
}
