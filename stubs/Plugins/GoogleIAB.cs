// Stands in for the Google Play billing plug-in: billing is supported but answers unpaid, unless a
// test's own call sets payForTesting; paid purchases are kept until consumed.
using System;
using System.Collections.Generic;
using P31RestKit;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
	public string originalJson;
	public string signature;
}

public class GoogleSkuInfo
{
	public string productId;
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void billingSupported()
	{
		if( billingSupportedEvent != null )
			billingSupportedEvent();
	}

	internal static void queryInventorySucceeded( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		if( queryInventorySucceededEvent != null )
			queryInventorySucceededEvent( purchases, skus );
	}

	internal static void purchaseSucceeded( GooglePurchase purchase )
	{
		if( purchaseSucceededEvent != null )
			purchaseSucceededEvent( purchase );
	}

	internal static void purchaseFailed( string error )
	{
		if( purchaseFailedEvent != null )
			purchaseFailedEvent( error );
	}

	internal static void consumePurchaseSucceeded( GooglePurchase purchase )
	{
		if( consumePurchaseSucceededEvent != null )
			consumePurchaseSucceededEvent( purchase );
	}

	internal static void consumePurchaseFailed( string error )
	{
		if( consumePurchaseFailedEvent != null )
			consumePurchaseFailedEvent( error );
	}
}

public static class GoogleIAB
{
	// Set only by a test's own call; no game or host code pays.
	public static bool payForTesting = false;

	static List<GooglePurchase> _purchases = new List<GooglePurchase>();
	static int _orders;

	/// <summary>
	/// Ignores the key and always reports billing as supported, on a later frame; the Google Play
	/// plug-in binds to the billing service first and can report billing as not supported.
	/// </summary>
	public static void init( string publicKey )
	{
		Debug.Log( "[GoogleIAB] init" );
		NativeSide.Send( GoogleIABManager.billingSupported );
	}

	/// <summary>
	/// Empty in this stub, so nothing is checked; the plug-in uses this flag to verify purchase
	/// signatures itself.
	/// </summary>
	public static void setAutoVerifySignatures( bool shouldVerify )
	{
	}

	public static void unbindService()
	{
		Debug.Log( "[GoogleIAB] unbind service" );
	}

	public static void queryInventory( string[] skus )
	{
		var purchases = new List<GooglePurchase>( _purchases );
		var infos = new List<GoogleSkuInfo>();
		foreach( var sku in skus ?? new string[0] )
			infos.Add( new GoogleSkuInfo { productId = sku } );
		NativeSide.Send( () => GoogleIABManager.queryInventorySucceeded( purchases, infos ) );
	}

	public static void purchaseProduct( string sku )
	{
		Debug.Log( "[GoogleIAB] purchase " + sku + ( payForTesting ? " (paid)" : " (unpaid)" ) );
		if( !payForTesting )
		{
			NativeSide.Send( () => GoogleIABManager.purchaseFailed( "Purchase of " + sku + " was not paid" ) );
			return;
		}

		_orders++;
		var purchase = new GooglePurchase
		{
			productId = sku,
			originalJson = "{\"orderId\":\"standin." + _orders + "\",\"productId\":\"" + sku + "\",\"purchaseState\":0,\"purchaseToken\":\"standin-token-" + _orders + "\"}",
			signature = string.Empty
		};
		_purchases.Add( purchase );
		NativeSide.Send( () => GoogleIABManager.purchaseSucceeded( purchase ) );
	}

	public static void consumeProduct( string sku )
	{
		var purchase = _purchases.Find( p => p.productId == sku );
		if( purchase == null )
		{
			NativeSide.Send( () => GoogleIABManager.consumePurchaseFailed( "No purchase of " + sku + " to consume" ) );
			return;
		}

		_purchases.Remove( purchase );
		NativeSide.Send( () => GoogleIABManager.consumePurchaseSucceeded( purchase ) );
	}
}
