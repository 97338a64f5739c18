/// <summary>
/// Twelve named screen positions for UI, numbered 0 to 11 in order.
/// </summary>
public enum UIScreenPositions
{
	LeftCenter,
	RightCenter,
	TopCenter,
	BottomCenter,
	TopLeft,
	TopRight,
	BottomLeft,
	BottomRight,
	Left,
	Right,
	Top,
	Bottom
}
