/*
 * Selects every tile of one chosen type as soon as it begins, marks the selection auto-selected
 * and selected, spawns a twinkle prefab on each chosen tile, then plays a sound and a button
 * effect at the position given through setEffectPosition. The command is complete immediately;
 * execute and end do nothing.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class ColorBombSpectrumGameCommand : SpectrumGameCommand {
		Vector3 _buttonPosition;

		public ColorBombSpectrumGameCommand() {
		}
	
		public override void begin ()
		{
			_complete = true;
			Tile[] tiles = _game.grid.GetAllTiles();
			// Counts are indexed by type minus one, so types 1 through GoldChain fill slots 0
			// through GoldChain minus 1.
			int[] colorTiles = new int[(int)TileType.GoldChain];
			for (int i = 0; i < tiles.Length; ++i ) {
				Tile tile = tiles[i];
				if (tile != null && tile.type <= TileType.GoldChain)
					colorTiles[(int)tile.type-1]++;
			}
			
			TileType foundColor = TileType.Red;
			// The search starts from Red and only switches on a strictly greater count, so ties
			// keep the earlier type; Red with 5 tiles and type 12 with 5 keeps Red.
			for (int i = 12; i <= (int)TileType.GoldChain; ++i) {
				if (colorTiles[i-1] > colorTiles[(int) foundColor-1])
					foundColor = (TileType) i;
			}

			
			_game.currentSelection.Clear();
			_game.currentSelection.isAutoSelected = true;
			for (int i = 0; i < tiles.Length; ++i) {
				Tile tile = tiles[i];
				if(tile == null)
					continue;
				if (tile.type == foundColor) {
					_game.currentSelection.FastAddTile(tile);
					// Only types below 20 get the twinkle, placed 200 units lower in z than the
					// tile.
					if ((int)tile.type < 20) {
						Vector3 twinkle = tile.transform.localPosition;
						twinkle.z -= 200;
						ObjectPoolController.Instantiate(_game._tileColorBoostPrefab, twinkle, Quaternion.identity);
					}
				}
			}
			_game.selectionState = SelectionState.Selected;

			AudioManager.Play("boost_colorbomb");
			
			_game.playActionButtonEffect(_buttonPosition);
		}

		public override void execute ()
		{

		}

		public override void end ()
		{

		}

		public void setEffectPosition(Vector3 pos) {
			_buttonPosition = pos;
		}
	}

}
