/*
 * Tracks, for one uber boost type, the chance of its popup appearing and the current step of its
 * price list. canAppear rolls against the percentage and incrementAppearancePossibility raises it.
 * incrementPrice moves to the next price and sets the chance to 100; past the last price, reset
 * returns to the first price with a negative chance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UberBoostPopupCalculator
{
	//general stuff
	private string _name;
	private string _description;
	private List<int> _prices;
	private int _priceIndex;
	private float _currentPercent;
	private float _percentStep;
	private string _priceKey;

	//type
	private UberBoostType _eBoostType;

	//intial constructor
	public UberBoostPopupCalculator(float currentPercent,float percentPerStep, UberBoostType uberBoostType,
	                                uberBoostData data) 					
	{
		_currentPercent = currentPercent;
		_percentStep = percentPerStep;
		_eBoostType = uberBoostType;

		_prices = data.prices;
		_priceIndex = data.priceIndex;
		_name = data.name;
		_priceKey = data.priceKey;
		_description = data.description;
	}

	//getters
	public UberBoostType boostType {
		get { return _eBoostType; }
	}
		              
	/// <summary>
	/// Throws if the index is outside the price list; the constructor takes the stored index
	/// without checking it.
	/// </summary>
	public int cost {get { return _prices[_priceIndex]; }}
	public int priceIndex {get { return _priceIndex; }}
	public float percentStep {get { return _percentStep; }}
	public float currentPercent { get{ return _currentPercent; }}
	public string name { get{ return _name; }}
	public string priceKey { get{return _priceKey; }}
	public string description {get {return _description; }}



	//calculation methods
	public bool canAppear() {
		// An int Range(0, 101) gives 0 to 100 inclusive, so 100 always passes, any negative
		// percent never does, and 30 passes for 31 of the 101 values.
		var randomNum = UnityEngine.Random.Range(0,101);
		return randomNum <= _currentPercent;
	}

	public void reset() {
		_priceIndex = 0;
		resetAppearancePossibility();
	}

	public void incrementPrice() {
		_priceIndex++;

		// With three prices, stepping from index 2 to 3 resets to index 0 and a negative chance.
		if(_priceIndex >= _prices.Count) {
			reset();
		} else {
			setAppearanceChance(100);
		}
	}

	public void incrementAppearancePossibility(float customNum = 0) {

		// Zero means the default step; with step 7, a chance of -21 needs three calls to reach 0
		// and a fourth to reach 7.
		var percentToAdd = customNum == 0 ? _percentStep : customNum;

		_currentPercent += percentToAdd;
		Debug.Log("Uber Boost Screen added: " + percentToAdd + "% chance to appear with:" + 
		          _currentPercent + "% total chance of appearing");
	} 

	public void resetAppearancePossibility() {
		_currentPercent = -21; //prevent showing on 1st occurence
	}

	public void setAppearanceChance(int percentChance) {
		_currentPercent = percentChance;
	}
}
