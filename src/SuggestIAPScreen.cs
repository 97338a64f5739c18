/*
 * Offers a suggested coin purchase when the player is short of coins, and starts that purchase
 * through StoreManager. ShowForCoinDiff picks a product config for the shortfall, fills the
 * description and moves the panel on screen. userHitYes waits for the store's onInventoryLoaded
 * event, then doPurchaseRequest hides the panel and buys the product. When the store reports a
 * reward for that same product, purchaseCompleted unsubscribes and calls BoostManager's Play.
 * Hiding moves the panel off screen rather than disabling it.
 */
using System;
using UnityEngine;

public class SuggestIAPScreen : MonoBehaviour 
{
	private Properties _sku;
	public SpriteText _description;
	private string _descriptionFormat;
	
	private static SuggestIAPScreen _instance;

	/// <summary>
	/// Finds the scene's instance on first access and caches it; OnDestroy clears the cache so a
	/// later access searches the scene again.
	/// </summary>
	public static SuggestIAPScreen instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = UnityEngine.Object.FindObjectOfType<SuggestIAPScreen>();
			}
			return _instance;
		}
	}

	void OnDestroy()
	{
		_instance = null;
	}

	/// <summary>
	/// Hiding only moves the panel to local (-500, -500); z and the panel's state are kept.
	/// </summary>
	public void hide()
	{
		var pos = transform.localPosition;
		pos.x = -500f;
		pos.y = -500f;
		transform.localPosition = pos;
	}

	public string getCurrentSKUString()
	{
		// Null until the first ShowForCoinDiff has chosen a product.
		if( _sku == null ) return null;
		return _sku.GetString("sku");
	}

	public void ShowForCoinDiff( int coinDiff )
	{
		_sku = StoreManager.instance.SuggestSkuForCoinDifference( coinDiff );
		// The "bounty" value is formatted with "n0", so 12500 shows with group separators, such as
		// 12,500 under an English culture.
		var quantity = _sku.GetInt("bounty");
		// The label's own text is the format, kept from the first show since each show replaces it.
		if( _descriptionFormat == null ) _descriptionFormat = _description.Text;
		_description.Text = _descriptionFormat.Replace( "{quantity}", quantity.ToString( "n0" ) );

		var pos = transform.localPosition;
		pos.x = 0f;
		pos.y = 0f;
		transform.localPosition = pos;

		// Clears the lock so that Yes works again on a fresh offer, even if the last one never got
		// its inventory event.
		_userHitYesLock = false;
	}

	private void purchaseCompleted(string sku)
	{
		Debug.Log("PURCHASED: " + sku + " vs " + _sku.GetString("sku"));
		// Rewards for other products are ignored and leave this handler subscribed.
		if (sku != _sku.GetString("sku")) return;
		StoreManager.instance.userPurchaseRewarded -= purchaseCompleted;
		BoostManager.instance.Play();
	}

	/// <summary>
	/// Set by userHitYes and cleared by doPurchaseRequest or the next show, so repeated taps while
	/// inventory loads subscribe doPurchaseRequest only once.
	/// </summary>
	bool _userHitYesLock = false;
	
	private void doPurchaseRequest()
	{
		_userHitYesLock = false;
		var store = StoreManager.instance;
		// Unsubscribes itself so a later inventory load does not start a second purchase.
		store.onInventoryLoaded -= doPurchaseRequest;

		hide();

		if(store.canMakePayments)
		{
			// A purchase that failed or was cancelled left its handler subscribed; it is not added twice.
			store.userPurchaseRewarded -= purchaseCompleted;
			store.userPurchaseRewarded += purchaseCompleted;
			store.PurchaseSku( _sku.GetString("sku"), false );
		}
	}
	
	public void userHitYes()
	{
		if (!_userHitYesLock)
		{
			_userHitYesLock = true;
			var store = StoreManager.instance;
			store.onInventoryLoaded += doPurchaseRequest;
			// The purchase starts only when the store raises onInventoryLoaded; until then the
			// lock stays set.
			store.MakeSureInventoryLoaded();
		}
	}
	
	public void userHitNo()
	{
		// Declining clears BoostManager's slots and hides the panel without any purchase.
		BoostManager.instance.ClearSlots();
		hide();
	}
}
