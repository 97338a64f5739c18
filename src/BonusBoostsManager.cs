/*
 * Shows the bonus boosts stored under the consecutive persistence keys bonusBoost0, bonusBoost1
 * and so on, reading until the first missing index. Each stored name is resolved through
 * boostManager and fed into the slot with the same index, along with its icon. The filled slots
 * are then centred horizontally and the rest are hidden.
 */
using UnityEngine;

public class BonusBoostsManager : MonoBehaviour
{
	public SelectedBoostSlot[] slots;
	
	public BoostManager boostManager;
	
	public float slotWidth = 95f;
	
	private static BonusBoostsManager _instance;
	public static BonusBoostsManager instance
	{
		get
		{
			return _instance;
		}
	}
	
	public void Start()
	{
		_instance = this;
	}
	
	public void Initialize()
	{
		int index = 0;
		
		// iterate boosts, adding the boosts whose index exist
		while(Persistence.HasKey("bonusBoost" + index))
		{
			SetSlotBoost(index, boostManager.GetBoostByName(Persistence.GetString("bonusBoost" + index)));
			
			++index;
		}
		
		// center the shown bonus slots depending on how many we have
		float xOffset = ((-(index - 1f)) * 0.5f) * slotWidth;
		for(int i = 0; i < slots.Length; i++)
		{
			if(i < index)
			{
				Vector3 loc = slots[i].transform.localPosition;
				loc.x = xOffset;
				slots[i].transform.localPosition = loc;
				xOffset += slotWidth;
				Rendering.ShowObject(slots[i].transform);
			}
			else
			{
				Rendering.HideObject(slots[i].transform);
			}
		}

	}
	
	private void SetSlotBoost(int slotIndex, Boost boost)
	{
		slots[slotIndex].FeedBoostData(boost, true);
		slots[slotIndex].button.renderer.material.mainTexture = boostManager.boostIconTextureHelper.getTextureForBoostTypes(boost.type);
	}
}
