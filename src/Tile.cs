/*
 * Forwards mouse down, enter and up on this tile to Spectrum's chain-building calls.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{
	public TileType type;
	public IdleBehavior currentBehavior;

	void OnMouseDown()
	{
		Spectrum.instance.StartSelection(this);
	}

	void OnMouseEnter()
	{
		Spectrum.instance.AddToSelection(this);
	}

	void OnMouseUp()
	{
		Spectrum.instance.EndSelection();
	}
}
