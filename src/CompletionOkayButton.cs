using UnityEngine;
using System;

/// <summary>
/// The completion screen's continue button; the screen hears the press through OnButtonClicked.
/// </summary>
public class CompletionOkayButton : MonoBehaviour
{
	public event Action OnButtonClicked;
	
	private void OnButtonPressed()
	{
		if(OnButtonClicked != null)
		{
			OnButtonClicked();
		}
	}
}
