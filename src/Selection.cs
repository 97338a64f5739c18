using System.Collections.Generic;

/// <summary>
/// The tiles the player (or a boost) has chained together.
/// </summary>
public class Selection
{
	public List<Tile> tiles = new List<Tile>();
	public bool isAutoSelected;

	public int length
	{
		get { return tiles.Count; }
	}

	public void Clear()
	{
		tiles.Clear();
		isAutoSelected = false;
	}

	/// <summary>
	/// Adds without checking that the tile touches the last one or matches its colour.
	/// </summary>
	public void FastAddTile(Tile tile)
	{
		tiles.Add(tile);
	}
}
