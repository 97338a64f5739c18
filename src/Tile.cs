using UnityEngine;

public class Tile : MonoBehaviour
{
	public TileType type;
	public IdleBehavior currentBehavior;
}
