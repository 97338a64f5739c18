using UnityEngine;

/**
 * Drops in a button or similar widget into a screen position by
 * setting its local position to the edges of the screen.
 * 
 * The center is always 0,0 with left as -width/2 and right as width/2.
 * The top is height/2 and the bottom is -height/2.
 */
public class UIScreenPosition : MonoBehaviour
{
	public UIScreenPositions position;
	public Vector3 offset = Vector3.zero;
	public bool autoY = false;
	/// <summary>
	/// This only applies when autoY is set and the adjusted aspect ratio is below 1.
	/// </summary>
	public float yRatio = 1;  //y offset for autoscaling, should equal size of element-1, e.g. 1.4=>.4offset
	
	public bool liveUpdate = false;
	

	void Start ()
	{
		switch( position )
		{
			case UIScreenPositions.LeftCenter:
				// Points are measured from the screen centre, so an edge sits half a screen width
				// or height away.
				transform.localPosition = new Vector3( -Rendering.screenWidth / 2, 0, transform.localPosition.z );
				break;
			
			case UIScreenPositions.RightCenter:
				transform.localPosition = new Vector3( Rendering.screenWidth / 2, 0, transform.localPosition.z );
				break;

			case UIScreenPositions.TopCenter:
				transform.localPosition = new Vector3( 0, Rendering.screenHeight / 2, transform.localPosition.z );
				break;

			case UIScreenPositions.BottomCenter:
				transform.localPosition = new Vector3( 0, -Rendering.screenHeight / 2, transform.localPosition.z );
				break;
				
			case UIScreenPositions.TopLeft:
				transform.localPosition = new Vector3( -Rendering.screenWidth / 2, Rendering.screenHeight / 2, transform.localPosition.z );
				break;
			
			case UIScreenPositions.TopRight:
				transform.localPosition = new Vector3( Rendering.screenWidth / 2, Rendering.screenHeight / 2, transform.localPosition.z );
				break;
			
			case UIScreenPositions.BottomLeft:
				transform.localPosition = new Vector3( -Rendering.screenWidth / 2, -Rendering.screenHeight / 2, transform.localPosition.z );
				break;
			
			case UIScreenPositions.BottomRight:
				transform.localPosition = new Vector3( Rendering.screenWidth / 2, -Rendering.screenHeight / 2, transform.localPosition.z );
				break;
			
			// The edge-only options keep the other coordinate as set in the scene.
			case UIScreenPositions.Left:
				transform.localPosition = new Vector3( -Rendering.screenWidth / 2, transform.localPosition.y, transform.localPosition.z );
				break;
			
			case UIScreenPositions.Right:
				transform.localPosition = new Vector3( Rendering.screenWidth / 2, transform.localPosition.y, transform.localPosition.z );
				break;
			
			case UIScreenPositions.Top:
				transform.localPosition = new Vector3( transform.localPosition.x, Rendering.screenHeight / 2, transform.localPosition.z );
				break;
			
			case UIScreenPositions.Bottom:
				transform.localPosition = new Vector3( transform.localPosition.x, -Rendering.screenHeight / 2, transform.localPosition.z );
				break;

			
		}
		
		if( autoY == true && Rendering.adjustedAspectRatio < 1f )
		{
			// On tall screens with an aspect ratio of 0.5, the factor is 2, so yRatio 0.4 moves
			// the object up by 0.4.
			float factor = 1f/Rendering.adjustedAspectRatio;
		
			transform.localPosition += offset + new Vector3( 0 , yRatio*(factor-1), 0);
		}
		else
		{
			transform.localPosition += offset;
		}
	}
	
}
