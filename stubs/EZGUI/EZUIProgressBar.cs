// Stands in for the EZ GUI framework: a progress bar.
public class EZUIProgressBar : AutoSpriteControlBase
{
	public float Value;
}
