using UnityEngine;

/// <summary>
/// Lists the unclaimed achievements. The screen shows at local y 0 and hides by moving away.
/// </summary>
public class MissionAchievementScreenManager : MonoBehaviour, GameScreen
{
	public SpriteText achievementsText;
	
	public void refresh()
	{
		achievementsText.Text = string.Join("\n", AchievementSystem.instance.getUnclaimedAchievements().ToArray());
	}
	
	public void hide()
	{
		Vector3 position = transform.localPosition;
		position.x = position.y = -1000.0f;
		transform.localPosition = position;
	}
	
	public void userPressedEscape()
	{
		hide();
		FlowManager.instance.popPanel();
	}
	
	public void appEnteredForeground()
	{
		refresh();
	}
	
	public void servePanel()
	{
		refresh();
		Vector3 position = transform.localPosition;
		position.x = position.y = 0f;
		transform.localPosition = position;
	}
	
	public void unservePanel()
	{
		hide();
	}
}
