/// <summary>
/// Selected once a chain of three or more awaits clearing.
/// </summary>
public enum SelectionState
{
	None,
	Selected
}
