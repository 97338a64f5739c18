/*
 * Satisfies GameScreen with empty callbacks, so this screen ignores escape and panel events.
 */
using UnityEngine;

public class PlayScreen : MonoBehaviour, GameScreen
{
	
	public void userPressedEscape()
  {
    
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
