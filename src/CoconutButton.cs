using UnityEngine;
using System;

/// <summary>
/// A coconut on the completion screen; pressing a closed one reports it, and opening it shows and
/// awards the bonus item it holds.
/// </summary>
public class CoconutButton : MonoBehaviour
{
	public int index;
	public GameObject closedCoconut;
	public GameObject openCoconut;
	
	private BonusItem _bonusItem;
	private bool _opened;
	
	public event Action<CoconutButton> coconutPressed;
	
	public void Init(BonusItem bonusItem)
	{
		_bonusItem = bonusItem;
	}
	
	public void ResetAnimation()
	{
		_opened = false;
		closedCoconut.SetActive(true);
		openCoconut.SetActive(false);
	}
	
	public void OpenCoconut()
	{
		_opened = true;
		closedCoconut.SetActive(false);
		openCoconut.SetActive(true);
		
		// The item pops out in front of the coconut.
		Vector3 position = transform.position;
		position.z -= 1f;
		_bonusItem.transform.position = position;
		Rendering.ShowObject(_bonusItem.transform);
		
		_bonusItem.PlayAudio();
		_bonusItem.AwardBonus();
	}
	
	private void OnButtonPressed()
	{
		if(!_opened && coconutPressed != null)
		{
			coconutPressed(this);
		}
	}
}
