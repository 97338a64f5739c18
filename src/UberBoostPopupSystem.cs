using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/*
 * This class essentially sets up all our uber boost popups into dictionary. Given the way we designed
 * our popup system, it helps to have an orgnanized way fo setting up our dictionary objects.
 * 
 * NOTA BENE: This class pulls data from PlayerData
 */ 
public struct uberBoostData
{
	public string name;
	public string description;
	/// <summary>
	/// The list is held by reference, so every copy of this struct shares it.
	/// </summary>
	public List<int> prices;
	public int priceIndex;
	public string priceKey;

	public uberBoostData(string n, string d, string k, List<int> p, int i)
	{
		name = n;
		description = d;
		priceKey = k;
		prices = p;
		priceIndex = i;
	}
}

public class UberBoostPopupSystemBuilder
{
	private Dictionary<UberBoostType,uberBoostData> _dataDictionary;
	public UberBoostPopupSystemBuilder() {
		_dataDictionary = new Dictionary<UberBoostType, uberBoostData>();

		//#1: build choco bomb data
		List<int> prices = new List<int>();
		// Each price step is cheaper than the last: 15000, then 12000, then 10000.
		prices.Add(15000);
		prices.Add(12000);
		prices.Add(10000);

		_dataDictionary.Add(UberBoostType.UBERBOOST_CHAINBOMBS,
		                    new uberBoostData("Cocoa La Bomba",
		                    Translations.Xlat ("producefiery"), //"produces fiery Chocolate Bombs"
		                    "currentuberboostprice",
		                    prices,
		                    Persistence.GetInt("currentuberboostprice")));

		//#2: build fire fruit data
		List<int> pricesFireFruit = new List<int>();
		pricesFireFruit.Add(6000);
		pricesFireFruit.Add(5000);
		pricesFireFruit.Add(4000);

		_dataDictionary.Add(UberBoostType.UBERBOOST_FIREORANGE,
		                    new uberBoostData("Scorchin Orange",
		                    Translations.Xlat ("orangesfireballs"), //"Oranges have a chance to highlight into\nFreezing Fireballs"
		                    "currentuberboostprice_firebomb",
		                    pricesFireFruit,
		                    Persistence.GetInt("currentuberboostprice_firebomb")));
	}

	public void buildDictionary(Dictionary<UberBoostType,UberBoostPopupCalculator> data,
	                            UberBoostPopupSystem popupSystem) {

		List<UberBoostPopupCalculator> dataList = pullData(popupSystem);

		foreach(var calc in dataList) {
			// Add throws on a duplicate type, so the target dictionary must start empty.
			data.Add(calc.boostType,calc);
		}
	}

	private List<UberBoostPopupCalculator> pullData(UberBoostPopupSystem popupSystem) {
		var tables = PlayerData.instance.uberBoostPopupData;
		if(tables == null) {
			tables = new Hashtable();
		}

		var list = new List<UberBoostPopupCalculator>();

		float percentStep = 7;

		//#1 build list of data calculators
		for(UberBoostType type = UberBoostType.UBERBOOST_CHAINBOMBS; type < UberBoostType.UBERBOOST_MEGABOMB; type++) {

			if(!_dataDictionary.ContainsKey(type)) {
				continue;
			}

			// With a step of 7, an unsaved boost needs 8 increments (-50 + 56 = 6) before its
			// chance is positive.
			float percentSaved = -50;//we do this so that the popup does not come on the first occurance.
			
			if(tables.ContainsKey(type.ToString())) {
				var value = tables[type.ToString()];
				// Saved values are parsed back through their string form, whatever type the table
				// stored.
				percentSaved = float.Parse(value.ToString());
			}

			UberBoostPopupCalculator calc = new UberBoostPopupCalculator(percentSaved,percentStep,type,
			                                                    _dataDictionary[type]); //pass in a pre-built data object

			list.Add(calc);
		}

		return list;
	}
}

public class UberBoostPopupSystem
{
	private Dictionary<UberBoostType,UberBoostPopupCalculator> _popupData;
	private UberBoostType _activeCalculatorType = UberBoostType.UBERBOOST_NONE;

	public UberBoostPopupSystem() {
		_popupData = new Dictionary<UberBoostType, UberBoostPopupCalculator>();
		//Build the data store of uberboosts using UberBoostPopupSystemBuilder as a helper.
		UberBoostPopupSystemBuilder popupSystemBuilder = new UberBoostPopupSystemBuilder();
		popupSystemBuilder.buildDictionary(_popupData,this);

		//#1 Build a list of UBERBOOSTS
		var uberBoostTypeDataList = new List<UberBoostType>();

		_activeCalculatorType = UberBoostType.UBERBOOST_NONE;
		
		for(UberBoostType key = UberBoostType.UBERBOOST_CHAINBOMBS; key < UberBoostType.UBERBOOST_MEGABOMB; key++)
		{
			if(!_popupData.ContainsKey(key)) {
				continue;
			}
			uberBoostTypeDataList.Add(key);

			//#3: find which boost should be active
			if(_popupData[key].priceIndex != 0 ||
			   _popupData[key].currentPercent > 0) { //found the uber object we want to use for calculations
				// When several boosts are in progress, the last one in enum order becomes active.
				_activeCalculatorType = key;
			}
		}

		//#4: consider the case where we only arrive once on an uber boost screen
		if(_activeCalculatorType == UberBoostType.UBERBOOST_NONE) { //if we couldn't find an active popup, get a random one
			// A boost counts as active once its price has advanced or its chance is positive. When
			// none is active, one is picked at random; this needs at least one type with data, and
			// the builder supplies two.
			_activeCalculatorType = uberBoostTypeDataList[UnityEngine.Random.Range(0,uberBoostTypeDataList.Count)];
		}


	}


	~UberBoostPopupSystem() {
		_popupData = null;
	}
	public int currentPrice() {
		return activeCalculator().cost;
	}

	public string priceDescriptionForCurrentPrice() {
		  // Index 0 means the first price, so the first-purchase text is shown.
		  return activeCalculator().priceIndex == 0 ? 
		  		Translations.Xlat ("buyultraboost") // "Buy Ultra Boosts"
		  		: Translations.Xlat ("buyagain"); //"Buy more Ultra Boosts"
	}

	public UberBoostPopupCalculator activeCalculator() {
		return _popupData[_activeCalculatorType];
	}

	public void reset() {

		// Resets every calculator, not only the active one.
		foreach(var calculator in _popupData.Values){
			calculator.reset();
		}
	}
	
	public void incrementPrice() {
	  	activeCalculator().incrementPrice();
	}

	public void pushData() {
		var data = new List<UberBoostPopupCalculator>();
		data.AddRange(_popupData.Values);
		// Saves every calculator, so inactive boosts keep their stored progress.
		UberBoostDataSaver.pushData(data);
	}

	public UberBoostPopupCalculator getPopCalculatorForUberBoostType(UberBoostType type) {
		// Throws KeyNotFoundException for types without data, such as UBERBOOST_MEGABOMB.
		return _popupData[type];
	}
}
