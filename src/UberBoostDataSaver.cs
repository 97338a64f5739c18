/*
 * Saves each calculator's appearance percentage into PlayerData's uberBoostPopupData table, keyed
 * by boost type name, and stores its price index under its own persistence key.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public class UberBoostDataSaver
{
  public static void pushData(List<UberBoostPopupCalculator> data) {
    
    var tables = PlayerData.instance.uberBoostPopupData;
    if(tables == null) {
      tables = new Hashtable();
    }

    foreach(var bc in data) {
      tables[bc.boostType.ToString()] = bc.currentPercent;
      Persistence.SetInt(bc.priceKey,bc.priceIndex);
    }

    PlayerData.instance.uberBoostPopupData = tables;
  }
}
