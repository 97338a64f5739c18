/// <summary>
/// When begun, calls DestroyTileAt in a pattern set at construction around one coordinate (its 3 by
/// 3 neighbors, the rest of its row, its column, or both), plays a matching sound, and completes at
/// once; the center coordinate itself is skipped in every pattern.
/// </summary>
public class DestroyTilesSpectrumGameCommand : AssemblyCSharp.SpectrumGameCommand {
	DestroyTileType _destroyType;
	Coord _coord;
	public DestroyTilesSpectrumGameCommand(DestroyTileType type, Coord coord) {
		_destroyType = type;
		_coord = coord;
	}

	private void destroyTiles(DestroyTileType type, Coord coord) {
		TileGrid grid = _game.grid;
		switch(type) {
		case DestroyTileType.Neighbors : 
			AudioManager.Play("bomb_normal");
			// Marks the column and its neighbours on the board for explosion handling.
			for(int i = -1; i <= 1; ++i) {
				// Only columns inside the grid are marked, so on the left edge x = 0 marks columns
				// 0 and 1.
				if (coord.x + i >= 0 && coord.x + i < grid.dimensions.x) {
					_game.explosionColumns[coord.x + i] = true;
				}
				for(int j = -1; j <= 1; ++j) {
					if (i == 0 && j == 0) 
						continue;
					// The eight surrounding coordinates are passed on even where they fall outside
					// the grid.
					_game.DestroyTileAt(new Coord(coord.x + i, coord.y + j));
				}
			} break;
		case DestroyTileType.Row : 
			AudioManager.Play("bomb_row");
			for(int i = 0; i < grid.dimensions.x; ++i) {
				if (i == coord.x)
					continue;
				_game.DestroyTileAt(new Coord(i,coord.y));
			} break;
		case DestroyTileType.Column : 
			AudioManager.Play("bomb_column");
			for(int i = 0; i < grid.dimensions.y; ++i) {
				if(i == coord.y)
					continue;
				_game.DestroyTileAt(new Coord(coord.x, i));
			} break;
		// Four-way reuses the column sound and runs a row pass, then a column pass; on a 7 by 9
		// grid this makes 6 plus 8 = 14 DestroyTileAt calls.
		case DestroyTileType.FourWay :
			AudioManager.Play("bomb_column");
			for(int i = 0; i < grid.dimensions.x; ++i) {
				if (i == coord.x)
					continue;
				_game.DestroyTileAt(new Coord(i,coord.y));
			}
			for(int i = 0; i < grid.dimensions.y; ++i) {
				if(i == coord.y)
					continue;
				_game.DestroyTileAt(new Coord(coord.x, i));
			} break;
		}
	}
	
	public override void begin ()
	{
		base.begin ();
		destroyTiles(_destroyType, _coord);
		_complete = true;
	}
}
