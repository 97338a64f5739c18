using UnityEngine;

/// <summary>
/// The daily coin popup: the claim button shows once the server has confirmed the reward.
/// </summary>
public class DailyCoinRewardsPopup : MMPopup
{
	public GameObject claimButton;
	
	private DailyCoinRewards _rewards;
	
	public void setup(DailyCoinRewards rewards)
	{
		_rewards = rewards;
	}
	
	public void setWaitingForServer(bool waiting)
	{
		claimButton.SetActive(!waiting);
	}
	
	void userClaimed()
	{
		_rewards.claimReward();
		userClosed();
	}
}
