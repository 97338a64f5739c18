using UnityEngine;

/// <summary>
/// A one-button message popup, shown by moving it to the given position.
/// </summary>
public class MMPopup : MonoBehaviour
{
	public SpriteText messageText;
	
	public void displayWithMessageAndPosition(string message, Vector3 position)
	{
		messageText.Text = message;
		transform.localPosition = position;
	}
	
	public void userClosed()
	{
		Vector3 position = transform.localPosition;
		position.x = position.y = -1000.0f;
		transform.localPosition = position;
	}
}
