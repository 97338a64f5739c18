using UnityEngine;

/// <summary>
/// Names and icons of the boosts, as the boost screen shows them.
/// </summary>
public class BoostsStatsHelper
{
	public string getNameForBoostType(BoostTypes type)
	{
		return Translations.Xlat(BoostManager.instance.GetBoostByName(type.ToString()).title);
	}

	public Texture2D getTextureForBoostType(BoostTypes type)
	{
		return BoostManager.instance.boostIconTextureHelper.getTextureForBoostTypes(type);
	}
}
