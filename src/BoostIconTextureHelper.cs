/*
 * Maps a boost type to the icon texture assigned in the inspector, for slot buttons such as those
 * BonusBoostsManager fills. START_TIME_TILE and START_EXTRA_TIME share the extraTime texture. Any
 * type without a case, BoostTypes.NULL included, falls back to the bomb texture.
 */
using UnityEngine;

public class BoostIconTextureHelper : MonoBehaviour
{
	public Texture2D colorBomb;
	public Texture2D boardShuffle;
	public Texture2D slowMotion;
	public Texture2D bomb;
	public Texture2D longChains;
	public Texture2D extraTime;
	public Texture2D fourWay;
	public Texture2D column;
	public Texture2D row;
	public Texture2D chainBombs;
	public Texture2D flaminOrange;
	public Texture2D random;
	
	public Texture2D getTextureForBoostTypes(BoostTypes type)
	{
		switch(type)
		{
			case BoostTypes.ACTIVE_COLORBOMB:
				return colorBomb;

			case BoostTypes.ACTIVE_SHUFFLE:
				return boardShuffle;

			case BoostTypes.ACTIVE_SLOWMOTION:
				return slowMotion;

			case BoostTypes.START_BOMB:
				return bomb;

			case BoostTypes.START_LONG_CHAINS:
				return longChains;

			// Uses the same extraTime icon as START_EXTRA_TIME below.
			case BoostTypes.START_TIME_TILE:
				return extraTime;
				
			case BoostTypes.START_FOUR_WAY:
				return fourWay;
				
			case BoostTypes.START_COLUMN:
				return column;
				
			case BoostTypes.START_ROW:
				return row;
				
			case BoostTypes.START_EXTRA_TIME:
				return extraTime;

			case BoostTypes.CHAIN_BOMBS:
				return chainBombs;
				
			case BoostTypes.FIRE_ORANGE:
				return flaminOrange;
				
			case BoostTypes.RANDOM:
				return random;

			default:
				return bomb;
		}
	}
}
