/*
 * Picks bonus items for a round by weighted random choice over availableBonusItems, using each
 * item's frequency as its weight. A repeated pick is either replaced by a hidden clone or
 * discarded and redrawn. Every clone is tracked, so CleanupRandomBonusItems can destroy them and
 * HideBonusItems can hide them. Players with a play count of 1 or less always get
 * firstTimeUserBonusItem, cloned for each extra slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class BonusItemsManager : MonoBehaviour
{
	private static BonusItemsManager _instance;
	public static BonusItemsManager instance
	{
		get
		{
			return _instance;
		}
	}

	public BonusItem firstTimeUserBonusItem;
	public BonusItem[] availableBonusItems;
	private float _coinVariance = .25f;
	private List<BonusItem> _clonedBonusItems = new List<BonusItem>();

	private void Awake()
	{
		_instance = this;
	}
	
	private void Start()
	{
		// Replaces the 0.25 default with the remote value before any items are handed out.
		_coinVariance = RemoteConfig.config.GetProperties("bonus").GetFloat("coins_variance");
	}
	
	public BonusItem[] GetRandomBonusItemArray(int count)
	{
		BonusItem[] items = new BonusItem[count];
		
		// gather total possible frequency
		float totalFrequency = 0f;
		for(int i = 0 ; i < availableBonusItems.Length; ++i)
		{
			totalFrequency += availableBonusItems[i].frequency;
		}
		
		for(int index = 0; index < count; ++index)
		{
			BonusItem item = RandomBonusItem(totalFrequency);

			// make sure we don't already have the selected item
			for(int prevIndex = 0; prevIndex < index; ++prevIndex)
			{
				if(items[prevIndex] == item)
				{
					// Allowed duplicates, and every repeated first-time pick, become clones so
					// that each array entry is its own object.
					if(item.allowDuplicate || isFirstTimeUser)
					{
						item = CloneBonusItem(item);
					}
					else
					{
						item = null;
					}
					break;
				}
			}
			
			if(item == null)
			{
				// if there was a fail, need to repeat this index
				--index;
			}
			else
			{
				if(item.alwaysClone)
				{
					// An item already cloned in the duplicate step is not cloned a second time.
					if(!_clonedBonusItems.Contains(item))
					{
						item = CloneBonusItem(item);
					}
				}
				
				item.coinVariance = _coinVariance;
				items[index] = item;
			}
		}
		
		return items;
	}
	
	private bool isFirstTimeUser
	{
		get
		{
			return PlayerData.instance.playCount <= 1;
		}
	}
	
	private BonusItem RandomBonusItem(float frequencyTotal)
	{
		if(isFirstTimeUser)
		{
			return firstTimeUserBonusItem;
		}
		
		// Subtracts weights in order until the roll is used up. With frequencies 5, 3 and 2 and a
		// roll of 6.5, it passes the first item (1.5 left) and returns the second (-1.5).
		float itemFinder = Random.Range(0f, frequencyTotal);
		foreach(BonusItem anItem in availableBonusItems)
		{
			itemFinder -= anItem.frequency;
			if(itemFinder <= 0f)
			{
				// it's this one!
				return anItem;
			}
		}
		
		// nothing found?  Just return the last one as default...
		return availableBonusItems[availableBonusItems.Length - 1];
	}
	
	private BonusItem CloneBonusItem(BonusItem template)
	{
		// Clones start hidden and are recorded for later cleanup.
		BonusItem clone = Object.Instantiate(template) as BonusItem;
		
		Rendering.HideObject(clone.gameObject);
		_clonedBonusItems.Add(clone);
		
		return clone;
	}
	
	public void CleanupRandomBonusItems()
	{
		for(int i = 0; i < _clonedBonusItems.Count; ++i)
		{
			Object.Destroy(_clonedBonusItems[i].gameObject);
		}
		_clonedBonusItems.Clear();
	}
	
	public void HideBonusItems()
	{
		foreach(BonusItem ab in availableBonusItems)
		{
			Rendering.HideObject(ab.gameObject);
		}
		foreach(BonusItem ab in _clonedBonusItems)
		{
			Rendering.HideObject(ab.gameObject);
		}
	}

}
