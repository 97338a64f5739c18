using System.Collections.Generic;

/// <summary>
/// Keeps the achievements the player has reached but not claimed yet.
/// </summary>
public class AchievementSystem
{
	private static AchievementSystem _instance;
	
	private List<string> _unclaimedAchievements = new List<string>();
	
	public static AchievementSystem instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new AchievementSystem();
			}
			return _instance;
		}
	}
	
	public List<string> getUnclaimedAchievements()
	{
		return _unclaimedAchievements;
	}
	
	public void reset()
	{
		_unclaimedAchievements.Clear();
	}
}
