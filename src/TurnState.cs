/// <summary>
/// Two turn states, Idle (0) and Falling (1), in that order.
/// </summary>
public enum TurnState
{
	Idle,
	Falling
}
