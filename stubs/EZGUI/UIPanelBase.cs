// Stands in for the EZ GUI framework: a panel that is brought in and dismissed. Its GameObject stays
// active either way; a transition ends at once and runs the temporary transition delegates once.
using System.Collections.Generic;
using UnityEngine;

public class UIPanelBase : MonoBehaviour, IUIObject
{
	public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);

	List<TransitionCompleteDelegate> tempTransitionDelegates = new List<TransitionCompleteDelegate>();

	public bool Showing { get; private set; }

	public void AddTempTransitionDelegate(TransitionCompleteDelegate del)
	{
		tempTransitionDelegates.Add(del);
	}

	public void BringIn()
	{
		Showing = true;
		EndTransition();
	}

	public void Dismiss()
	{
		Showing = false;
		EndTransition();
	}

	void EndTransition()
	{
		List<TransitionCompleteDelegate> ending = tempTransitionDelegates;
		tempTransitionDelegates = new List<TransitionCompleteDelegate>();
		EZTransition transition = new EZTransition();
		foreach (TransitionCompleteDelegate del in ending)
		{
			del(this, transition);
		}
	}
}
