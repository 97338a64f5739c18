// The "Match" scene (board): the board with the effect prefabs it places, its game boost buttons, and
// the freeze effect the pause boost loads.
using UnityEngine;

public static partial class Scenes
{
	static partial void BuildMatchBoard()
	{
		Spectrum spectrum = Build.Node( "Spectrum" ).AddComponent<Spectrum>();
		spectrum._tileColorBoostPrefab = EngineHost.Prefab( "Tile Color Boost", go => { } );
		spectrum._actionButtonEffectPrefab = EngineHost.Prefab( "Action Button Effect", go => { } );
		foreach( string name in new[] { "Pause", "Shuffle", "ColorBomb" } )
			Button( null, name + " Button", spectrum, "On" + name + "Button" );

		EngineHost.Prefab( "FreezeTimeEffect", go =>
		{
			FreezeFullScreenBoostEffect effect = go.AddComponent<FreezeFullScreenBoostEffect>();
			effect._left = Build.Node( "Left", go.transform );
			effect._right = Build.Node( "Right", go.transform );
			effect._top = Build.Node( "Top", go.transform );
			Build.Sprite( effect._left );
			Build.Sprite( effect._right );
			Build.Sprite( effect._top );
		} );
	}
}
