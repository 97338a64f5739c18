// Stands in for the EZ GUI framework: a slider; Slide does what a finger moving it does.
public class EZUISlider : AutoSpriteControlBase
{
	public float Value;

	EZInputDelegate inputDelegate;

	public void SetInputDelegate(EZInputDelegate del)
	{
		inputDelegate = del;
	}

	public void RemoveInputDelegate(EZInputDelegate del)
	{
		inputDelegate -= del;
	}

	public void Slide(float value)
	{
		Value = value;
		if (inputDelegate != null)
		{
			POINTER_INFO ptr = new POINTER_INFO();
			inputDelegate(ref ptr);
		}
	}
}
