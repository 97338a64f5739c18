/*
 * Sets the colour of one shared material on this renderer at Awake, only when the device platform
 * equals targetPlatform and setColor is on.
 */
using UnityEngine;

public class PlatformShaderModifier : MonoBehaviour
{
	public DevicePlatform targetPlatform;
	
	public Color newColor;	
	public bool setColor;
	public int materialsOffset;
	
	static DevicePlatform forceTestPlatform = DevicePlatform.ANDROID;
	
	private bool isSet;
	
	private void Awake ()
	{
		if( isSet )
			return;
		
		if( isTargetPlatform == true && setColor == true )
		{
			targetMaterial.color = newColor;
		}
	}
	
	void Start()
	{
		isSet = true;
	}
	
	private Material targetMaterial
	{
		get
		{
			// Editing a shared material changes it for every renderer using it; materialsOffset
			// must be a valid index.
			return renderer.sharedMaterials[ materialsOffset ];
		}
	}
	
	private bool isTargetPlatform { get { return ( Device.platform == targetPlatform ); } }
	
}
