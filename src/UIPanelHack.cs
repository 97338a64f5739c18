using UnityEngine;

/**
 * A one-off hack that dismisses a panel by attaching it
 * to the button's OnClick method.
 */
public class UIPanelHack : MonoBehaviour
{
	public EZUIPanel panel;
	
	void OnButtonClick()
	{
		// The panel must be assigned in the inspector, or a click throws.
		panel.Dismiss();
	}
}
