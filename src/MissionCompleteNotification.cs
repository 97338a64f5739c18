using UnityEngine;

public class MissionCompleteNotification : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	
		// hide this object if there are no unclaimed achivements; hiding keeps it active, so
		// this keeps running and shows it again once one is earned
		if(AchievementSystem.instance.getUnclaimedAchievements().Count > 0)
			Rendering.ShowObject(transform);
		else
			Rendering.HideObject(transform);
	}
}
