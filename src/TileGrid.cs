/// <summary>
/// The board's cells, stored column by column: the tile at (x,y) sits at index x * rows + y, row 0 at
/// the bottom.
/// </summary>
public class TileGrid
{
	public Coord dimensions;
	private Tile[] _tiles;

	public TileGrid(Coord dimensions_)
	{
		dimensions = dimensions_;
		_tiles = new Tile[dimensions.x * dimensions.y];
	}

	public Tile[] GetAllTiles()
	{
		return _tiles;
	}

	public bool Contains(Coord coord)
	{
		return coord.x >= 0 && coord.x < dimensions.x && coord.y >= 0 && coord.y < dimensions.y;
	}

	public Tile GetTile(Coord coord)
	{
		return _tiles[coord.x * dimensions.y + coord.y];
	}

	public void SetTile(Coord coord, Tile tile)
	{
		_tiles[coord.x * dimensions.y + coord.y] = tile;
	}

	/// <summary>
	/// Null when the tile is no longer on the board.
	/// </summary>
	public Coord CoordOf(Tile tile)
	{
		for (int i = 0; i < _tiles.Length; ++i)
		{
			if (System.Object.ReferenceEquals(_tiles[i], tile))
				return new Coord(i / dimensions.y, i % dimensions.y);
		}
		return null;
	}
}
