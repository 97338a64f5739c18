using UnityEngine;

public class MissionCompleteNotification : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	
		// disable this object if there are no unclaimed achivements
		gameObject.SetActive((AchievementSystem.instance.getUnclaimedAchievements().Count > 0));
	}
}
