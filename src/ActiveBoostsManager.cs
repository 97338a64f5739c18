/*
 * Tracks a fixed row of boost slots, where a slot whose type is BoostTypes.NULL counts as empty.
 * Initialize clears every slot, stores the BoostManager and fills the slots front to back through
 * AddToFirstAvailableSlot. A cached reference to the next empty slot is kept up to date by adds,
 * ClearBoost and ClearData. Slot taps come back through UserSelectedActiveSlot and are forwarded
 * to the stored manager, so Initialize must run before any slot is tapped. The ultra boost object
 * is switched only by its local z position, which ultraBoostActive reads back.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActiveBoostsManager : MonoBehaviour
{
    public SelectedBoostSlot[] slots;

    public UberBoostActiveNotification ultraBoostGameObject;
    /// <summary>
    /// The z value that marks the ultra boost object as active. Initialize moves the object to 1000
    /// when the boost is inactive, and ultraBoostActive compares against this exact value.
    /// </summary>
    private float _initialUltraBoostGameObjectZPosition = -2f;

    /// <summary>
    /// The first empty slot in array order, or null when every slot is filled;
    /// UpdateNextAvailableSlot refreshes it.
    /// </summary>
    private SelectedBoostSlot _availableSlot;
	
	private BoostManager _manager;
	
	public int slotsUsed
	{
		get
		{
			int count = 0;
			foreach(SelectedBoostSlot slot in slots)
			{
				if(slot.type != BoostTypes.NULL)
				{
					count++;
				}
			}
			return count;
		}
	}
	
	public int slotsUnused
	{
		get
		{
			return slots.Length - slotsUsed;
		}
	}
	
	/// <summary>
	/// Counts every unlocked slot, filled or empty, so an empty unlocked slot still adds whatever
	/// cost it currently holds.
	/// </summary>
	public int totalCost
	{
		get
		{
			int boostCost = 0;
			foreach(SelectedBoostSlot slot in slots)
			{
				if(!slot.locked)
				{
					boostCost += slot.cost;
				}
			}
			return boostCost;
		}
	}
	
	public bool slotAvailable
	{
		get
		{
			return _availableSlot != null;
		}
	}
	
	public bool ultraBoostActive
	{
		get
		{
			// An exact float comparison holds here because, within this class, the setter below
			// writes only this constant or 1000.
			return ultraBoostGameObject.transform.localPosition.z == _initialUltraBoostGameObjectZPosition;
		}
	}
	
	private float ultraBoostObjectZ
	{
		set
		{
			// Vector3 is a struct, so the position is copied, edited and written back; assigning
			// localPosition.z directly to the property would not compile.
			Vector3 localPosition = ultraBoostGameObject.transform.localPosition;
			localPosition.z = value;
			ultraBoostGameObject.transform.localPosition = localPosition;
		}
	}
    private void UpdateNextAvailableSlot()
    {
        // Scans from index 0, so slots fill in array order. For example, with slots 0 and 2 empty,
        // slot 0 is chosen.
        for (int i = 0; i < this.slots.Length; i++)
        {
            SelectedBoostSlot selectedBoostSlot = this.slots[i];
            if (selectedBoostSlot.type == BoostTypes.NULL)
            {
                this._availableSlot = selectedBoostSlot;
                return;
            }
        }
        this._availableSlot = null;
    }

    public SelectedBoostSlot AddToFirstAvailableSlot(Boost boost)
    {
        // Uses the cached slot instead of rescanning. The slot receives the boost and its in-use
        // flag and gets the tap handler, and then the cache advances to the next empty slot.
        SelectedBoostSlot selectedBoostSlot = (!this.slotAvailable) ? null : this._availableSlot;
        selectedBoostSlot.FeedBoostData(boost, boost.inUse);
        selectedBoostSlot.userSelectedActiveSlot += this.UserSelectedActiveSlot;
        this.UpdateNextAvailableSlot();
        return selectedBoostSlot;
    }
    
    public int GetIndexForBoostSlot(SelectedBoostSlot slot)
    {
        for (int i = 0; i < this.slots.Length; i++)
        {
            if (this.slots[i] == slot)
            {
                return i;
            }
        }
        // -1 means the slot is not in this manager's array.
        return -1;
    }
	
	public SelectedBoostSlot SlotForType(BoostTypes type)
	{
		SelectedBoostSlot selectedSlot = null;
		
		foreach(SelectedBoostSlot slot in slots)
		{
			if(slot.type == type)
			{
				selectedSlot = slot;
				break;
			}
		}
		
		return selectedSlot;
	}
	
	public void ClearBoost(BoostTypes type)
	{
		foreach(SelectedBoostSlot slot in slots)
		{
			// Every matching slot is cleared, and the cache is recomputed after each one so it
			// lands on the earliest empty slot.
			if(slot.type == type)
			{
				slot.ClearData();
				UpdateNextAvailableSlot();
			}
		}
	}
	
	public void ClearData()
	{
		foreach(SelectedBoostSlot slot in slots)
		{
			slot.ClearData();
		}
		
		// After clearing, every slot is empty, so the first one is the next free slot; this needs
		// a non-empty slots array.
		_availableSlot = slots[0];
	}
	
    public void Initialize(List<Boost> boosts, bool ultraBoostActive, BoostManager manager)
    {
        // Clearing first means the boosts below take slots from index 0 in list order.
        this.ClearData();
		
		// Stored before the slots are filled, because the tap handlers attached there forward to
		// this manager.
		_manager = manager;
		
		foreach(Boost boost in boosts)
		{
			AddToFirstAvailableSlot(boost);
		}
		
		ultraBoostObjectZ = ultraBoostActive?_initialUltraBoostGameObjectZPosition:1000.0f;
	}
	
	public void ActivateUltraBoost(string message, Texture2D tex)
	{
		ultraBoostGameObject.updateWith(tex,message);
		ultraBoostObjectZ = _initialUltraBoostGameObjectZPosition;

	}
	
	public List<BoostTypes> GetActiveBoosts()
	{
		List<BoostTypes> boosts = new List<BoostTypes>();
		foreach(SelectedBoostSlot slot in slots)
		{
			if(slot.type != BoostTypes.NULL)
			{
				boosts.Add(slot.type);
			}
		}
		return boosts;
	}
	
	/// <summary>
	/// Passing BoostTypes.NULL returns true whenever any slot is empty.
	/// </summary>
	public bool IsBoostActive(BoostTypes type)
	{
		foreach(SelectedBoostSlot slot in slots)
		{
			if(slot.type == type)
			{
				return true;
			}
		}
		
		return false;
	}
	
	private void UserSelectedActiveSlot(BoostTypes type)
	{
		_manager.UserSelectedActiveSlot(type);
	}
	
	public void DecrementBoostUseDisplays()
	{
		foreach(SelectedBoostSlot slot in slots)
		{
			slot.DecrementUseCounterDisplay();
		}
	}
}
