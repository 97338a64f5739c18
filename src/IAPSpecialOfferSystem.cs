/*
 * Shows a limited-time coin-pack offer when the checker allows one: it loads the offer dialog
 * prefab from Resources, instantiates it and displays it at the given point with the first coin
 * pack's SKU.
 */
using UnityEngine;

public class IAPSpecialOfferSystem
{
    IAPSpecialOfferChecker _checker;
    readonly string _configSkuKey = "aquapop.consumable.coinpack_1";

    public IAPSpecialOfferSystem()
    {
        _checker = new IAPSpecialOfferChecker("default");
    }

    /// <summary>
    /// forceShow skips the checker's wait.
    /// </summary>
    public void checkAndServe(Vector3 displayPoint, bool forceShow = false)
    {
        if(!_checker.specialOfferAvailable(forceShow))
            return;

        GameObject dialog = Resources.Load("Limited IAP Offer Dialog") as GameObject;
        dialog = Object.Instantiate(dialog) as GameObject;

        IAPOfferDialog dialogScript = dialog.GetComponent("IAPOfferDialog") as IAPOfferDialog;

        dialogScript.displayWithSku(_configSkuKey, displayPoint, StoreManager.instance.coin_pack_1);
    }

}
