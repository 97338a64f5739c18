/*
 * Maps an uber boost type to the texture assigned for its icon; note that UBERBOOST_CHAINBOMBS
 * uses uberbombTexture, not uberchainsTexture. Any type without a case gets null.
 */
using UnityEngine;

/*
* get the appropriate textures for us to display on our graphiti-based icon.
*/ 
public class UberBoostPopupScreenTextureHelper : MonoBehaviour {

	public Texture2D uberchainsTexture;
	public Texture2D firefruitTexture;
	public Texture2D uberbombTexture;
	public Texture2D megabombTexture;

	public Texture2D getTextureForType(UberBoostType type) {

		switch(type) {
			case UberBoostType.UBERBOOST_CHAINBOMBS: return uberbombTexture;
			case UberBoostType.UBERBOOST_FIREORANGE: return firefruitTexture;
			case UberBoostType.UBERBOOST_UBERCHAINS: return uberchainsTexture;
			case UberBoostType.UBERBOOST_MEGABOMB: return megabombTexture;
			default: return null;
		}
	}
}
