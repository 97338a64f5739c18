using UnityEngine;
using System;

/// <summary>
/// One equipped-boost slot; a slot fed with a boost already paid for (inUse) is locked and costs
/// nothing when the player presses play.
/// </summary>
public class SelectedBoostSlot : MonoBehaviour
{
	public GameObject button;
	public SpriteText useCounter;
	
	private BoostTypes _type = BoostTypes.NULL;
	private int _cost;
	private bool _locked;
	private int _usesLeft;
	
	public event Action<BoostTypes> userSelectedActiveSlot;
	
	public void FeedBoostData(Boost boost, bool inUse)
	{
		_type = boost.type;
		_cost = boost.cost;
		_locked = inUse;
		_usesLeft = boost.usedCount;
		useCounter.Text = _usesLeft.ToString();
	}
	
	public void ClearData()
	{
		_type = BoostTypes.NULL;
		_cost = 0;
		_locked = false;
		_usesLeft = 0;
		useCounter.Text = string.Empty;
	}
	
	public void DecrementUseCounterDisplay()
	{
		if(_type == BoostTypes.NULL)
		{
			return;
		}
		
		_usesLeft--;
		useCounter.Text = _usesLeft.ToString();
	}
	
	private void userSelectedButton()
	{
		if(_type != BoostTypes.NULL && userSelectedActiveSlot != null)
		{
			userSelectedActiveSlot(_type);
		}
	}
	
	public BoostTypes type { get { return _type; } }
	public int cost { get { return _cost; } }
	public bool locked { get { return _locked; } }
}
