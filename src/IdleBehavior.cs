/// <summary>
/// Names what an object does when idle: nothing, or fall.
/// </summary>
public enum IdleBehavior
{
	None,
	Fall
}
