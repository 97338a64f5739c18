/*
 * One tournament row's data; fbUserType is kFB_USER_REAL unless the builder changes it.
 */
using UnityEngine;

public class SinglePlayerTournamentUser
{
	public string name;
	public int score;
	public string userId;
	public string texturePath;
	public Texture2D texture;
	public USER_TYPE fbUserType = USER_TYPE.kFB_USER_REAL;
}
