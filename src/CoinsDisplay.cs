using UnityEngine;

/// <summary>
/// Shows the coins the boost screen counts toward the player's balance, while this label is enabled.
/// </summary>
public class CoinsDisplay : MonoBehaviour
{
	public BoostManager boostManager;
	
	void OnEnable()
	{
		boostManager.updateCoinsDisplay += ShowCoins;
	}
	
	void OnDisable()
	{
		boostManager.updateCoinsDisplay -= ShowCoins;
	}
	
	void ShowCoins(string coins)
	{
		GetComponent<SpriteText>().Text = coins;
	}
}
