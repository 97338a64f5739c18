// Stands in for the EZ GUI framework: a button with named states; ToggleState does what a finger's tap does.
public class UIStateToggleBtn : AutoSpriteControlBase
{
	string[] states = { "On", "Off" };
	int state;
	EZValueChangedDelegate changeDelegate;

	public string StateName
	{
		get { return states[state]; }
	}

	public void SetToggleState(string stateName)
	{
		state = System.Array.IndexOf(states, stateName);
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate = del;
	}

	public void RemoveValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate -= del;
	}

	public void ToggleState()
	{
		state = (state + 1) % states.Length;
		if (changeDelegate != null)
		{
			changeDelegate(this);
		}
	}
}
