using UnityEngine;
using System;

/**
 * This class controls the UI for the uber boost store popup. This popup is a small "advertisement" 
 * to entice the user into purchasing the "product". 
 * 
 * Product representation:
 * 	_titleText is that name of the current uber boost we are suggesting
 * 	_priceText is the suggested price from the popup system
 * 	_descriptionText essentially defines what we are selling the user
 * 	_claimButton is how we want the user to purchase this product *at the beginning of a level*
 * 	_coinsButton is how the user can get more coins to function like "re-rolling*".
 * 	_boostIcon is an invisible indication of what we are suggesting you purchase at the beginning
 * 	of the level.
 * 
 */ 
public class UberBoostPopupScreen : MonoBehaviour {

	private int _cost;

	//UI
	public SpriteText _titleText;
	public SpriteText _priceText;
	public SpriteText _descriptionText;
	public GameObject _claimButton;
	public GameObject _coinsButton;
	public GameObject _boostIcon;
	public UberBoostPopupScreenTextureHelper _helper;

	//control events
	public event Action claimUberBoost;
	public event Action passUberBoost;
	public event Action getMoreCoins;

	public bool isAffordable() {
		// toggleAffordable(true) moves the coins button to z 25, so a positive z means affordable.
		return _coinsButton.transform.localPosition.z > 0;
	}

	public void initialize(string baseCostText,UberBoostPopupCalculator calc) {
		_titleText.text = calc.name;
		_descriptionText.text = calc.description;
		updateCost(calc.cost,baseCostText);

		// The texture is null for types with no mapped texture.
		_boostIcon.renderer.material.mainTexture = _helper.getTextureForType(calc.boostType);
	}

	public void updateCost(int cost,string baseCostText) {
		_cost = cost;
		// For example, a cost of 15000 becomes "15,000"; the separator depends on the current
		// culture.
		_priceText.Text = baseCostText.Replace("{qty}",_cost.ToString("n0"));
	}

	private void changeZPosition(GameObject obj,float zPos) {
		Vector3 v3 = obj.transform.localPosition;
		v3.z = zPos;
		obj.transform.localPosition = v3;
	}

	/// <summary>
	/// Puts one button at z 0 and pushes the other back to z 25.
	/// </summary>
	public void toggleAffordable(bool affordable) {
		if(affordable) {
			changeZPosition(_claimButton,0);
			changeZPosition(_coinsButton,25);

		} else {
			changeZPosition(_claimButton,25);
			changeZPosition(_coinsButton,0);
		}
	}

	private void claim() {
		Debug.Log ("UBER BOOST POPUP: CLAIMED");
		// These events are invoked without a null check, so each needs a subscriber before its
		// handler runs.
		claimUberBoost();
	}

	private void pass() {
		Debug.Log ("UBER BOOST POPUP: PASSED");
		passUberBoost();
	}	

	private void getCoins() {
		Debug.Log ("UBER BOOST POPUP: GET COINS");
		getMoreCoins();
	}
}
