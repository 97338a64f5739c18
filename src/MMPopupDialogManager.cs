/*
 * Shows the endless-mode survey popup with the inspector-set message, centred at local x and y 0
 * and at z -50.
 */
using UnityEngine;

public class MMPopupDialogManager : MonoBehaviour
{
	public MMPopup endlessModeSurveyPopup;
	public string endlessModeSurveyMessage;
	
	public void presentEndlessModeSurveyCentered()
	{
		endlessModeSurveyPopup.displayWithMessageAndPosition(endlessModeSurveyMessage, new Vector3(0f, 0f, -50f));
	}
}
