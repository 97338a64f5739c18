using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;	


//serves as the base class for StoreManagers on all platforms. Contains boiler-plate code for generic IAP practices
public class StoreManagerBase : MonoBehaviour, GameScreen
{
	/// <summary>
	/// Error source that HandleIapError checks to skip the alert when the user cancelled.
	/// </summary>
	protected const string PURCHASE_CANCELLED = "OnPurchaseCancelled";	//UISTORE

	public bool				verbose = false;	//turn on for debugging information

	protected bool 						_canMakePayments;						//can the device make in-app purchases? false if jailbroken or in-app purcases disabled in settings
	protected bool						_queryingInventory;						//are we querying inventory
	protected string[]					_allSkus;								//all skus
	protected List<StoreKitProduct> 	_products;								//product information
	protected string					_purchasingSku;							//if we are purchasing an item
	protected bool 						_purchasing;							//are we in the middle of purchasing an item?
	/// <summary>
	/// Queue of product ids waiting to be consumed. Only the first entry has a consume request in
	/// flight at a time.
	/// </summary>
	protected List<string>				_productsToConsume = new List<string>();//used on android to consume a purchase
	protected bool						_purchaseSuccess;						//did we succeed in purchasing a product?
	public float 						timeoutTimerTickInterval = 1;			//timeout timer tick length in seconds
	/// <summary>
	/// With the defaults of 25 ticks at 1 second each, TimeoutController gives up after about 26
	/// seconds, because its loop runs one extra tick.
	/// </summary>
	public float 						timeoutTimeInTicks = 25;				//time out time in ticks x timeoutTimerTickInterval
	protected bool						_talkingToStore = false;				//used as a kind of synchronization mechanism when waiting for a purchase/purchase restore
	protected bool						_showPurchaseCompleteAlert = true;		//if we should tell the user their purchase is complete

	//Callback for when a user completes a purchase
	public event Action userPurchasedItem;

	//callback when a user purchases an item and are rewarded.  Used by the in-game store screens to update UI
	public event Action<string> userPurchaseRewarded;

	public bool 	canMakePayments 			{ get { return true; } }
	protected virtual string configSection 	{ get { return "store"; } }


	#region Unity lifecycle

	/// <summary>
	/// The billing events are static, so each subscription made here keeps this instance reachable
	/// until OnDestroy removes it.
	/// </summary>
	protected virtual void Awake()
	{
		//Event registration for google billing events 
		GoogleIABManager.billingSupportedEvent 			 += OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent 		 += OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent 	 += OnQueryInventorySucceeded;
		GoogleIABManager.purchaseSucceededEvent 		 += PurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent 			 += PurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent	 += ConsumePurchaseSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent 	 += ConsumePurchaseFailed;
	}
	
	protected virtual void Start()
	{
		Debug.Log( "NOT unity amazon, initializing google iab..." );
		var key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		GoogleIAB.init( key );
		GoogleIAB.setAutoVerifySignatures( false );
	}



	// event handler for OnBillingSupported
	protected void OnBillingSupported()
	{
		// Query the store for owned purchases first, then load and refresh the local product list.
		Log( "billing supported *********************************** " );
		_canMakePayments = true;
		QueryInventory();
		LoadInventory();
		UpdateInventory();
	}


	// event handler for OnBillingNotSupported
	protected void OnBillingNotSupported( string error )
	{
		Debug.Log( "billing NOT supported *********************** " + error );
		_canMakePayments = false;
	}


	//cleanup
	protected virtual void OnDestroy()
	{
		// Every handler added in Awake is removed here. Otherwise the static events would keep
		// calling into a destroyed object.
		GoogleIAB.unbindService();

		GoogleIABManager.billingSupportedEvent 			 -= OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent 		 -= OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent 	 -= OnQueryInventorySucceeded;
		GoogleIABManager.purchaseSucceededEvent 		 -= PurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent 			 -= PurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent	 -= ConsumePurchaseSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent 	 -= ConsumePurchaseFailed;
		
		PlayerData.instance.Save();
	}

	#endregion

	#region internal methods

	//called by the subclasses after they have successfully downloaded price information from the store
	protected void OnProductListReceived( List<StoreKitProduct> products )
	{
		// Only a pending inventory query accepts a product list. Later or duplicate replies are
		// dropped.
		if( _queryingInventory) {
			_queryingInventory = false;
			// _products is set before the queued purchase runs, so PurchaseSku does not call
			// LoadInventory again.
			_products = products;
			PlayerData.instance.sessionProperties.SetObject("StoreProducts", products);
			UpdateInventory();
			UnlockScreen();
			// A sku queued by QueuePurchaseAndLoad is bought once the prices are known, then
			// cleared so it is bought only once.
			if( _purchasingSku != null )
			{
				PurchaseSku( _purchasingSku,true );
				_purchasingSku = null;
			}

			triggerInventoryLoaded( );
		}
	}


	//called when we cannot get IAP data. Notify the user to save integrity of the app.
	protected void OnProductListRequestFailed( string error )
	{
		// Failures that arrive when no query is pending are ignored.
		if( _queryingInventory )
			HandleIapError( error, "OnProductListRequestFailed" );
	}
	
	#endregion
	#region Purchasing

	public virtual void PurchaseSku( string sku, bool showPurchaseCompleteAlert = true )
	{

		this._showPurchaseCompleteAlert = showPurchaseCompleteAlert;

		// Falls back to loading the local inventory when no product list has been received yet.
		if( _products == null )
			LoadInventory();

		// For example, "aquapop.consumable.coins_5" gives the short sku "coins_5" and a dollar
		// value of 5.
		var shortSku = GetShortSku( sku );
		var dollarValue = GetDollarValueFromSku( sku );

		Log( "****************purchasing sku: '" + sku + "', shortSKU: '" + shortSku + "'" );
		if( canMakePayments ) {
			
			if( AnalyticsManager.instance ) {
				AnalyticsManager.category1 = "iap";
				AnalyticsManager.category2 = "attempt";
				AnalyticsManager.eventValue = dollarValue;
				AnalyticsManager.instance.logEvent( "click_" + shortSku );
			}

			_purchasing = true;
			LockScreen( Translations.Xlat( "contactingitunes" ) );
			GoogleIAB.purchaseProduct( sku );
		} else {
			Log( "****************** !canMakePayments!?" );
			EtceteraAndroid.showAlert( Translations.Xlat("error"), Translations.Xlat("nopurchase"), Translations.Xlat("okay") );

			if( AnalyticsManager.instance ) {
				AnalyticsManager.category1 = "iap";
				AnalyticsManager.category2 = "fail";
				AnalyticsManager.instance.logEvent( "fail_" + shortSku );
			}
		}
	}

	protected string GetShortSku( string longSku )
	{
		if( longSku.Contains( "nonconsumable" ) )
			return longSku.Replace( "aquapop.nonconsumable.", string.Empty );
		else
			return longSku.Replace( "aquapop.consumable.", string.Empty );
	}

	/// <summary>
	/// Takes the text after the first underscore. With no underscore the value is 0, and a
	/// non-numeric part makes int.Parse throw.
	/// </summary>
	protected int GetDollarValueFromSku( string longSku )
	{
		var halves = longSku.Split( new char[] { '_' } );
		return int.Parse( halves.Length > 1 ? halves[1] : "0" );
	}

	protected void PurchaseSucceeded( GooglePurchase purchase)
	{
		// Purchase callbacks are ignored unless a purchase was started through PurchaseSku.
		if( _purchasing )
			ValidatePurchase( purchase );
	}

	
	protected void ValidatePurchase( GooglePurchase purchase, bool fromInventoryQuery = false)
	{
		Hashtable validatePurchaseHashTable = new Hashtable();
		validatePurchaseHashTable["signedData"] = purchase.originalJson;
		validatePurchaseHashTable["signature"] = purchase.signature;
		validatePurchaseHashTable["ugdid"] = UniqueDeviceIdentifier.instance.globalDeviceIdentifier;
		
		NetworkManager.Instance.ValidateIAP(validatePurchaseHashTable, delegate(NetworkReply validateReply)
		{
			_purchaseSuccess = validateReply.success;	
			// Purchases found by an inventory query get no error alert. They are consumed even
			// when validation fails, but _purchaseSuccess stays false, so no reward follows.
			if( !_purchaseSuccess && !fromInventoryQuery ) 
			{
				HandleIapError( "Purchase error", "OnValidationFailed");
				Debug.Log("ValidatePurchaseFailed!");
				_purchasing = false;
			} else {
				ConsumePurchase( purchase.productId );
			}

		});
	}

	/// <summary>
	/// Consumes run one at a time. Only the request that makes the queue non-empty starts a
	/// consume; the rest are started from ConsumePurchaseSucceeded.
	/// </summary>
	protected void ConsumePurchase( string sku )
	{
		_productsToConsume.Add( sku );
		if( _productsToConsume.Count == 1 ) {
			// Set here so the consume callbacks are not dropped for purchases found by an
			// inventory query, where no purchase was started.
			_purchasing = true;
			GoogleIAB.consumeProduct( sku );
		}
	}

	protected void ConsumePurchaseSucceeded( GooglePurchase purchase )
	{
		if( !_purchasing )
			return;
		
		// _purchaseSuccess is one shared flag holding the latest validation result. It is cleared
		// after a reward, so one validation pays out at most once.
		if( _purchaseSuccess )
		{
			DoPurchaseReward( purchase.productId );

			//Fire event so store screens can do there logic
			if( userPurchasedItem != null )
				userPurchasedItem();

			_purchaseSuccess = false;
		}

		// Remove drops only the first matching id, so a sku queued twice is consumed twice.
		_productsToConsume.Remove( purchase.productId );
		if( _productsToConsume.Count > 0)
			GoogleIAB.consumeProduct( _productsToConsume[0] );
		else 
			_purchasing = false;
	}

	protected void ConsumePurchaseFailed( string error )
	{
		if( !_purchasing )
			return;

		if( _purchaseSuccess )
		{
			HandleIapError( "Purchase error", "ConsumePurchaseFailed" );
			Debug.Log( "ConsumePurchaseFailed: " + error );
		}

		// A failed sku stays in the queue. With other entries queued, the second one is tried
		// next; otherwise the same sku is retried.
		if( _productsToConsume.Count > 1)
			GoogleIAB.consumeProduct( _productsToConsume[1] );
		else if (_productsToConsume.Count > 0)
			GoogleIAB.consumeProduct( _productsToConsume[0] );
		else
			_purchasing = false;
	}



	protected virtual void DoPurchaseReward(string productIdentifier)
	{
		//Fire event so store screens can do there logic
		if( userPurchaseRewarded != null )
			userPurchaseRewarded( productIdentifier );
	}
	
	protected virtual void PurchaseFailed( string error )
	{
		if( _purchasing )
		{
			_purchasing = false;
			Debug.Log( "PurchaseFailed: " + error  ); 
			HandleIapError( Translations.Xlat("purchaserror"), "OnPurchaseFailed");
		}

	}
	#endregion


//#################################### ERROR HANDLING ###########################################//
	#region Error Handling
	//simple controller to handle timeouts if a request takes too long
	protected IEnumerator TimeoutController()
	{

		int ticks = 0 ;

		// Counts ticks while a request is pending. The loop ends early as soon as UnlockScreen
		// clears _talkingToStore.
		while( _talkingToStore && ticks <= timeoutTimeInTicks)
		{
			ticks ++;
			yield return new WaitForSeconds( timeoutTimerTickInterval );
		}

		if( _talkingToStore && ticks >= timeoutTimeInTicks)
		{
			HandleIapError( Translations.Xlat("itunestook"), "TimeoutController");
			FlowManager.instance.popPanel(); //UISTORE
		}
	}

	//Should be called to unlock the UI, to log errors, and give the user feedback about the error.
	protected void HandleIapError(string error, string source)
	{
		// The screen is unlocked first, so no error path leaves it locked.
		UnlockScreen();

		// don't show alert if user cancelled
		if( source != PURCHASE_CANCELLED ) {
			EtceteraAndroid.showAlert( Translations.Xlat("error"), error + ",  " + source, Translations.Xlat("okay") );
		}
		
		Debug.LogWarning("PURCHASE ERROR: " + error + " SOURCE: " + source );

		if( AnalyticsManager.instance ) {
			var dict = new Dictionary<string,string>();
			dict.Add( "ErrorString", error );
			dict.Add( "ErrorSource", source );
			AnalyticsManager.AddDeviceIdentifiersToDictionary( dict );
			
			// the fail condition will include failures and cancellations
			AnalyticsManager.category1 = "iap";
			AnalyticsManager.category2 = "fail";

			// The analytics event is named after the error text itself.
			AnalyticsManager.instance.logEventWithParameters( error, dict );
		}
	}

	#endregion

	#region Inventory

	protected virtual void UpdateInventory(){}

	// start the process of querying the store for purchases already 
	protected void QueryInventory()
	{
		_queryingInventory = true;
		// Marks the query as pending so OnProductListReceived and OnProductListRequestFailed
		// accept the reply.
		GoogleIAB.queryInventory( _allSkus );
	}


	void OnQueryInventorySucceeded( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		_queryingInventory = false;
		foreach( var purchase in purchases )
		{
			Log( "Query Inventory Purchase " + purchase.productId );
			// Every owned purchase is validated again and then consumed through the same queue as
			// new purchases.
			ValidatePurchase( purchase, true);
		}
		
		foreach( var sku in skus )
		{
			Log("Query Inventory SKU " + sku.productId );
		}
	}
	#endregion

	#region Inventory loading
	
	//concrete subclasses should load their platform specific inventory
	public virtual void LoadInventory(){}
	#endregion

	#region Remote Config
	protected List<StoreKitProduct> GetProducts()
	{
		var products = new List<StoreKitProduct>();
		var factory = new StoreKitProductFactory();
		var config = RemoteConfig.config;
		var configList = config.GetList<Properties>( configSection );
		foreach( var item in configList )
		{
			StoreKitProduct product = factory.FromProperties( item );
			products.Add( product );
		}
		return products;		
	}

	/// <summary>
	/// Finds a specific product configuration by a sku
	/// </summary>
	/// <param name="sku"></param>
	/// <returns></returns>
	public Properties GetRemoteProduct( string sku )
	{
		// Returns the first entry whose "sku" matches, or null when none matches.
		var cfg = RemoteConfig.instance.Get("config");

		var list = cfg.GetList<Properties>( configSection );
		foreach( var item in list )
		{
			if( item.GetString( "sku" ) == sku )
			{
				return item;
			}
		}
		return null;
	}
	#endregion

//##################################### PURCHASE SKU LOGIC ########################################//
	#region Common store methods

	public void QueuePurchaseAndLoad( string sku )
	{
		// The purchase starts in OnProductListReceived once inventory arrives.
		_purchasingSku = sku;
		LoadInventory();
	}

	#endregion
	#region GameScreen

	//called by the store to lock the IAP screen while a request is pending
	public virtual void LockScreen(string text) 
	{
		_talkingToStore = true;
		// Each call starts a separate coroutine. All of them stop within a tick after UnlockScreen
		// runs.
		StartCoroutine("TimeoutController");
	}

	//called by the store to unlock the IAP screen for purchases
	public virtual void UnlockScreen()
	{					
		_talkingToStore = false;
	}
	
	//Event handler for android back button
	public void userPressedEscape()
	{
		FlowManager.instance.popPanel();
	}
	
	public void appEnteredForeground(){}
	public void servePanel(){}
	public void unservePanel(){}

	#endregion
	#region misc helpers

	/// <summary>
	/// Sorts by price, highest first; equal price strings are ordered by title. For example, "4.99"
	/// comes before "0.99". float.Parse uses the current culture and throws on non-numeric prices.
	/// </summary>
	public struct ProductSorter : IComparer<StoreKitProduct>
	{
		public int Compare( StoreKitProduct x, StoreKitProduct y )
		{
			var xprice = float.Parse( x.price );
			var yprice = float.Parse(y.price );
			
			if( x.price == y.price )
				return string.Compare( x.title, y.title );
			return  xprice >= yprice ? -1 : 1;
		}
	}

	protected void Log( string msg )
	{
		if( verbose )
			Debug.Log( msg );
	}
	#endregion

	#region misc events registration

	protected void triggerInventoryLoaded() {
		if( onInventoryLoaded != null ) {
			onInventoryLoaded();
		}
	}

	public event Action onInventoryLoaded;
	#endregion
}
