/*
 * Shows or hides the dialog by setting its local z to visibleZ or hiddenZ, and runs the userHitYes
 * handlers when OK is pressed.
 */
using UnityEngine;

public class ConfirmationDialog : MonoBehaviour
{
	public float hiddenZ = 100;
	public float visibleZ = -1;
	
    public event System.Action userHitYes;

	void setZ(float z)
	{
		Vector3 position = transform.localPosition;
		position.z = z;
		transform.localPosition = position;		
	}
	
	public void userPressedOK()
	{
		if (userHitYes != null)
		{
			userHitYes();			
		}
		hide();
	}
	
	public bool isVisible()
	{
		return (transform.localPosition.z == visibleZ);		
	}
	
	public void show()
	{
		setZ(visibleZ);
	}
	
	public void hide()
	{
		// Every subscriber is cleared here, so callers must subscribe again before each show.
		userHitYes = null;
		setZ(hiddenZ);
	}
}
