using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The coin store screen: lists the packs of the config's store list and adds the coins of a
/// validated, consumed purchase to the player.
/// </summary>
public class StoreManager : StoreManagerBase
{
	public UIScrollList itemList;
	public GameObject listItemPrefab;
	public Texture2D[] coinPileRanks;
	public Texture2D coin_pack_1;
	
	private static StoreManager _instance;
	
	public static StoreManager instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(StoreManager)) as StoreManager;
			}
			return _instance;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		Messenger<string>.AddListener("store_purchased_happyhour", OnHappyHourPurchase);
	}
	
	protected override void OnDestroy()
	{
		Messenger<string>.RemoveListener("store_purchased_happyhour", OnHappyHourPurchase);
		base.OnDestroy();
	}
	
	// The limited offer dialog reports its purchase before queueing it.
	void OnHappyHourPurchase(string sku)
	{
		if(AnalyticsManager.instance)
		{
			AnalyticsManager.category1 = "iap";
			AnalyticsManager.category2 = "happyhour";
			AnalyticsManager.instance.logEvent("click_" + GetShortSku(sku));
		}
	}
	
	protected override void Start()
	{
		// The skus must be known before billing reports support and the inventory is queried.
		_allSkus = RemoteConfig.config.GetList<Properties>(configSection).ConvertAll(pack => pack.GetString("sku")).ToArray();
		base.Start();
	}
	
	public void MakeSureInventoryLoaded()
	{
		if(_products == null)
		{
			LoadInventory();
		}
		else
		{
			triggerInventoryLoaded();
		}
	}
	
	public override void LoadInventory()
	{
		_queryingInventory = true;
		OnProductListReceived(GetProducts());
	}
	
	protected override void UpdateInventory()
	{
		itemList.ClearList(true);
		
		for(int i = 0; i < _products.Count; i++)
		{
			GameObject obj = Instantiate(listItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			IAPListItem item = obj.GetComponent<IAPListItem>();
			
			item.setStoreManager(this);
			item.setProduct(_products[i], i < coinPileRanks.Length ? coinPileRanks[i] : null, GetRemoteProduct(_products[i].productIdentifier));
			item.setBounty(GetRemoteProduct(_products[i].productIdentifier).GetInt("bounty"));
			item.setDescription(item.getBounty().ToString("n0"));
			
			itemList.AddItem(obj.GetComponent<UIListItemContainer>());
		}
	}
	
	protected override void DoPurchaseReward(string productIdentifier)
	{
		// The limited offer is bought under its own long sku, kept apart from the packs' short ones.
		Properties offer = RemoteConfig.config.GetProperties("store_offer");
		Properties pack = offer.GetString("sku") == productIdentifier ? offer : GetRemoteProduct(GetShortSku(productIdentifier));
		PlayerData.instance.addCoinsWithoutMultiplier(pack.GetInt("bounty"));
		PlayerData.instance.Save();
		UnlockScreen();
		
		base.DoPurchaseReward(productIdentifier);
	}
	
	/// <summary>
	/// The smallest pack that covers the difference, or the largest pack when none does.
	/// </summary>
	public Properties SuggestSkuForCoinDifference(int coinDifference)
	{
		Properties covering = null;
		Properties largest = null;
		
		foreach(Properties pack in RemoteConfig.config.GetList<Properties>(configSection))
		{
			int bounty = pack.GetInt("bounty");
			if(bounty >= coinDifference && (covering == null || bounty < covering.GetInt("bounty")))
			{
				covering = pack;
			}
			if(largest == null || bounty > largest.GetInt("bounty"))
			{
				largest = pack;
			}
		}
		
		return covering != null ? covering : largest;
	}
}
