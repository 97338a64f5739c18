/// <summary>
/// Names three triggers for an event: on start, on click, on press.
/// </summary>
public enum EventTrigger
{
	OnStart,
	OnClick,
	OnPress
}
