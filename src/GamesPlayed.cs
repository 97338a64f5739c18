/*
 * On wake, writes PlayerData's play count, grouped like "12,345", into this object's SpriteText.
 */
using UnityEngine;

public class GamesPlayed : MonoBehaviour
{
	private SpriteText _gamesPlayedText;
	
	private void Awake()
	{
		_gamesPlayedText = gameObject.GetComponent<SpriteText>();
		if(_gamesPlayedText)
		{
			_gamesPlayedText.Text = PlayerData.instance.playCount.ToString("n0");
		}
	}
}
