/*
 * Fills one tournament row from a user and shows the row's badge. The taunt button is hidden for
 * server players, for players the tournament refuses, and once a taunt is sent.
 */
using UnityEngine;

public class SoloTournamentListItem : MonoBehaviour
{
	public SpriteText scoreText;
	public SpriteText userName;
	public SpriteText position;
	public GameObject icon;
	public GameObject badge;
	public GameObject tauntButton;
	public EZUIButton backgroundButton;

	public FacebookTournament tournament;
	public string playerID;
	public int score;

	public void InitializeWithUser(SinglePlayerTournamentUser user)
	{
		playerID = user.userId;
		score = user.score;
		userName.Text = user.name;
		// The "n0" format groups thousands, so 1250000 is shown as 1,250,000 under an English
		// culture.
		scoreText.Text = user.score.ToString("n0");

		// the solo tournament's own players can't be reached on Facebook
		if (user.fbUserType == USER_TYPE.kFB_USER_SERVER || !tournament.CanTaunt(playerID))
		{
			HideTauntButton();
		}
	}

	public void SetBadge(Texture2D badgeTexture)
	{
		badge.renderer.material.mainTexture = badgeTexture;
		// A null texture hides the badge.
		badge.SetActive(badgeTexture != null);
	}

	public void HideTauntButton()
	{
		tauntButton.SetActive(false);
	}

	void OnTauntButtonPressed()
	{
		tournament.attemptToTauntUserWithRemoteUserId(this);
		HideTauntButton();
	}
}
