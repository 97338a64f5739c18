/*
 * Shows one boost in the scroll list with its translated name, cost and lock state. A tap raises
 * userSelectedInactiveSlot with the boost's type, and BoostManager handles that through
 * UserSelectedListSlot.
 */
using System;
using UnityEngine;

public class BoostTableCell : MonoBehaviour {
	
	public SpriteText boostName;
	public SpriteText cost;
	
	public GameObject button;
	public EZUIButton boostIcon;
	public GameObject lockIcon;
	
	private BoostTypes _type = BoostTypes.NULL;
	
	public event Action <BoostTypes> userSelectedInactiveSlot;
	
	public void initialize(Boost boost) {
		
		_type = boost.type;
		
		// Titles that have no translation keep the label the prefab already has.
		if(Translations.messages.ContainsKey(boost.title)){
			boostName.Text = Translations.Xlat(boost.title);
		} 
		
		cost.Text = boost.cost.ToString("n0");
		
		// Locked boosts get a grey icon. Unlocked ones have the lock icon pushed to z 5.
		if(boost.isLocked){
			boostIcon.Color = Color.gray;
		} else {
			lockIcon.transform.localPosition = new Vector3(lockIcon.transform.localPosition.x, 
															lockIcon.transform.localPosition.y,
															5f);
		}
	}
	
	private void userSelectedButton () {
		if(userSelectedInactiveSlot != null){
			userSelectedInactiveSlot(_type);
		}
	}
	
	public BoostTypes type { get { return _type; } }
}
