/*
 * Clears the whole board in one execute and completes at once: pending falls are flushed first,
 * then the second half of the grid's tiles is destroyed and dropped, then the first half, each
 * followed by FallTiles.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class BoardBombSpectrumGameCommand : SpectrumGameCommand {
		public BoardBombSpectrumGameCommand() {
		}

		private void explodeAllTiles(Spectrum spectrum) {
			if (spectrum.fallingTiles.Count != 0 ) {
				float fallAt = spectrum.fallAt;
				// fallAt is zeroed only around the forced HandleFallingTiles call and then
				// restored.
				spectrum.fallAt = 0;
				spectrum.HandleFallingTiles(true);
				spectrum.fallAt = fallAt;
			}

			Tile[] allTiles = spectrum.grid.GetAllTiles();
			int numTiles = spectrum.grid.dimensions.x * spectrum.grid.dimensions.y;
			// An 8 by 10 grid gives 80 tiles and a half of 40, so indices 40 to 79 go first and 0
			// to 39 second.
			int halfNumTiles = (int)(numTiles * 0.5f);

			for (int i = halfNumTiles; i < numTiles; ++i) {
				spectrum.DestroyTile(allTiles[i], true);
			}
			spectrum.FallTiles();
			for (int i = 0; i < halfNumTiles; ++i) {
				spectrum.DestroyTile(allTiles[i], true);
			}
			spectrum.FallTiles();
		}

		public override void execute ()
		{
			base.execute ();
			explodeAllTiles(Spectrum.instance);
			_complete = true;
		}
		
		
	}

}
