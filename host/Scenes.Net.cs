// Inspector values of the Loading scene's network services (net).
using UnityEngine;

public static partial class Scenes
{
	static partial void ConfigureLoadingNet()
	{
		VirtualRewardManager rewards = GameObject.Find( "VirtualRewardManager" ).GetComponent<VirtualRewardManager>();
		rewards.pingResetMinutes = 60;
		rewards.pingDelay = 1f;
	}
}
