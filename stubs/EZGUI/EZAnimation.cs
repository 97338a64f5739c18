// Stands in for the EZ GUI framework: the easing used when a list scrolls.
public class EZAnimation
{
	public enum EASING_TYPE
	{
		CircularOut
	}
}
