/*
 * Stretches the first AutoSpriteBase on this object or its children to a multiple of screen size
 * at Start.
 */
using UnityEngine;

public class UIScreenSize : MonoBehaviour 
{
	AutoSpriteBase sprite;
	
	public bool stretchWidth = true;
	public float autoWidth = 1.1f;
	
	public bool stretchHeight = true;
	public float autoHeight = 1.1f;

	void Awake ()
	{
		sprite = GetComponentInChildren( typeof( AutoSpriteBase ) ) as AutoSpriteBase;
	}
	
	void Start () 
	{
		if ( sprite != null )
		{
			if ( stretchWidth == true )
			{
				// Example: autoWidth 1.1 on a 1000 pixel wide screen with adjustedScale 2 gives
				// width 550.
				sprite.width = autoWidth * Screen.width / Rendering.adjustedScale;
			}
			if ( stretchHeight == true )
			{
				sprite.height = autoHeight * Screen.height / Rendering.adjustedScale;
			}
			
			sprite.UpdateCamera();
		}
	}
}
