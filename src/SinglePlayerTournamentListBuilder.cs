using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The solo tournament's other players, highest score first, and the badges of the top three
/// places.
/// </summary>
public class SinglePlayerTournamentListBuilder : MonoBehaviour
{
	public Texture2D face_player;
	public Texture2D[] faces;
	public Texture2D[] badges;

	private static string[] names = { "Maya K.", "Tom B.", "Lucia R.", "Sam O.", "Priya D.", "Ben W.", "Nora F.", "Alex T.", "Kim L." };
	private static int[] scores = { 1250000, 860000, 540000, 315000, 190000, 120000, 75000, 40000, 15000 };

	private List<SinglePlayerTournamentUser> _users;

	public List<SinglePlayerTournamentUser> users
	{
		get
		{
			if (_users == null)
			{
				_users = new List<SinglePlayerTournamentUser>();
				for (int i = 0; i < names.Length; i++)
				{
					SinglePlayerTournamentUser user = new SinglePlayerTournamentUser();
					user.name = names[i];
					user.score = scores[i];
					user.texture = faces[i % faces.Length];
					user.fbUserType = USER_TYPE.kFB_USER_SERVER;
					_users.Add(user);
				}
			}
			return _users;
		}
	}

	// positions start at 1; past the last badge there is none
	public Texture2D GetBadgeForPosition(int position)
	{
		return (position <= badges.Length) ? badges[position - 1] : null;
	}
}
