/*
 * Rearranges every tile when it begins and completes at once. Pending falls are flushed, tiles are
 * sorted by type, tiles with types above GoldChain are spread one per type group, and the list is
 * laid out column by column in snake order with FallTile, so tiles of one type end up adjacent.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AssemblyCSharp
{
public class ShuffleSpectrumGameCommand : SpectrumGameCommand {

		public ShuffleSpectrumGameCommand() {

		}

		private void sortTiles(Spectrum game)
		{
			if (game.fallingTiles.Count != 0 ) {
				float fallAt = game.fallAt;
				game.fallAt = 0;
				game.HandleFallingTiles(true);
				game.fallAt = fallAt;
			}

			Tile[] allTiles = game.grid.GetAllTiles();
			List<Tile> copyOfAllTiles = new List<Tile>(game.grid.dimensions.x * game.grid.dimensions.y);
			int numTiles = game.grid.dimensions.x * game.grid.dimensions.y;
			for (int i = 0; i < numTiles; ++i) {
				copyOfAllTiles.Add(allTiles[i]);
			}
			copyOfAllTiles.Sort(delegate(Tile i1, Tile i2){
				return i1.type.CompareTo(i2.type);
			});
			List<Tile> toRemove = new List<Tile>();
			List<int> toInsert = new List<int>();
			TileType prevTile = TileType.Null;
			// Scanning from the end, tiles above GoldChain, which sort last, are collected, and
			// for each other type the highest index of its run is recorded.
			for (int i = numTiles - 1; i >= 0; i--) {
				Tile thisTile = copyOfAllTiles[i];
				if (thisTile.type > TileType.GoldChain) {
					toRemove.Add(thisTile);
				} else if (thisTile.type != prevTile) {
					prevTile = thisTile.type;
					toInsert.Add(i);
				}
			}
			// Each collected tile is moved to just after the end of a different type's run, capped
			// at the last index, until either list runs out.
			for (;toInsert.Count != 0 && toRemove.Count != 0;) {
				Tile thisTile = toRemove[0];
				int posChange = Mathf.Min(toInsert[0] + 1, copyOfAllTiles.Count - 1);
				copyOfAllTiles.Remove(thisTile);
				copyOfAllTiles.Insert (posChange, thisTile);
				toRemove.RemoveAt(0);
				toInsert.RemoveAt(0);
			}
			// Leftover tiles go to random positions; the int Random.Range excludes its upper
			// bound, so the final index is never picked.
			for(;toRemove.Count != 0;) {
				Tile thisTile = toRemove[0];
				copyOfAllTiles.Remove(thisTile);
				copyOfAllTiles.Insert(Random.Range(0, copyOfAllTiles.Count - 1), thisTile);
				toRemove.Remove(thisTile);
			}

			// Odd columns read their slice backwards so adjacent columns join end to end; with 4
			// rows, column 1 takes list indices 7, 6, 5, 4 for rows 0 to 3.
			bool flip = false;
			for (int i = 0; i < game.grid.dimensions.x; ++i) {
				for (int j = 0; j < game.grid.dimensions.y; ++j) {
					Tile thisTile = copyOfAllTiles[i * game.grid.dimensions.y + (flip ? game.grid.dimensions.y - 1 - j : j)];
					game.FallTile(thisTile, new Coord(i,j));
				}
				flip = !flip;
			}
		}

		public override void begin ()
		{
			base.begin ();
			sortTiles( Spectrum.instance );
			_complete = true;
		}
	}

}
