/*
 * Satisfies GameScreen for the reward popup; escape pops this panel through FlowManager, other
 * callbacks do nothing.
 */
using UnityEngine;

public class RewardPopupScreen : MonoBehaviour, GameScreen
{
	
	
	public SpriteText rewardLabel;
  
  public void userPressedEscape()
  {
    FlowManager.instance.popPanel();
  }

	
  public void appEnteredForeground()
  {
  }

  public void servePanel()
  {
  }

  public void unservePanel()
  {
  }
}
