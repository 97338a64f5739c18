/// <summary>
/// The device's progress dialog shown in stages; CompletionMenu moves it on each frame.
/// </summary>
public class MultiStageEtceteraActivityView
{
	public void update(float deltaTime)
	{
	}
}
