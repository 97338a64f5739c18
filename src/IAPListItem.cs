/*
 * Holds one purchasable store entry. setProduct takes the price and SKU from a store product and
 * can set a coin-pile texture. The setters keep values in private fields and write the localized
 * labels, and sync rewrites every label from those stored values. show makes the button, the texts
 * and the optional rank and banner visible. Purchases go to the StoreManagerBase given by
 * setStoreManager.
 */
using UnityEngine;
using System;
using P31RestKit;

public class IAPListItem : MonoBehaviour
{
	public EZUIButton purchaseButton;
	public SpriteText priceText;
	public SpriteText miscText;
	public GameObject coinPileRank;
	public SpriteText descriptionText;
	public SpriteText discountText;
	
	public GameObject banner;
	/// <summary>
	/// Null until setProduct runs, and sync reads it.
	/// </summary>
	private StoreKitProduct _product = null;
	private bool _bestDeal = false;
	
	private int _bounty = 0;
	
	private string _SKU = "EXAMPLE_SKU";
	private string _description = "1,000";
	private string _discountText = string.Empty;
	private string _price = "$0.00";
	
	private StoreManagerBase _storeManager = null;
	
	/// <summary>
	/// Requires setProduct to have run first, because the price comes from _product.
	/// </summary>
	public void sync()
	{
		priceText.Text = _product.currencySymbol + _product.price;
		setDescription(_description);
		discountText.Text = _discountText;
		// A discount that was set keeps its localized template.
		if(_discountText != string.Empty)
			setDiscountText(_discountText);
		setBestDeal(_bestDeal);
	}
	
	public void show()
	{
		Rendering.ShowObject(purchaseButton.transform);
		Rendering.ShowObject(priceText.transform);
		Rendering.ShowObject(miscText.transform);
		Rendering.ShowObject(descriptionText.transform);
		
		if(coinPileRank != null)
		{
			Rendering.ShowObject(coinPileRank.transform);
		}
		
		if(banner != null)
		{
			Rendering.ShowObject(banner.transform);
		}
	}
	
	public void setPrice(string price)
	{
		_price = price;
		priceText.Text = _price;
	}
	
	/// <summary>
	/// Fills "{n}" in the translated template, so a value of "5,000" replaces {n}. The raw value is
	/// kept so that sync can refill it.
	/// </summary>
	public void setDiscountText(string discountValue)
	{
		_discountText = discountValue;
		discountText.Text = Translations.Xlat("iapFreeCoins").Replace("{n}", _discountText);
	}
	
	/// <summary>
	/// Appends a space and the translated coin word after the amount, as in "1,000" followed by
	/// that word.
	/// </summary>
	public void setDescription(string description)
	{
		_description = description;
		descriptionText.Text = _description + " " + Translations.Xlat("coins");
	}
	
	public void setBestDeal(bool isBestDeal)
	{
		_bestDeal = isBestDeal;
	}
	
	public void setSKU(string SKU)
	{
		_SKU = SKU;
	}
	
	public void setBounty(int bounty)
	{
		_bounty = bounty;
	}
	
	public int getBounty()
	{
		return _bounty;
	}
	
	public void setProduct(StoreKitProduct product, Texture2D rank, Properties remoteProduct)
	{
		_product = product;
		
		setPrice(_product.currencySymbol + _product.price);
		setSKU(_product.productIdentifier);
	
		if(coinPileRank != null && rank != null)
		{
			coinPileRank.renderer.material.mainTexture = rank;
		}
	}
	
	public void setStoreManager(StoreManagerBase manager)
	{
		_storeManager = manager;
	}
	
	private string shortSKU
	{
		get
		{
			// Strips the prefix, so "aquapop.consumable.coinpack_1" gives "coinpack_1".
			return _SKU.Replace("aquapop.consumable.", string.Empty);
		}
	}
	
	/// <summary>
	/// Requires setStoreManager to have been called.
	/// </summary>
	private void purchaseItem()
	{
		_storeManager.PurchaseSku(_SKU, true);
	}
}
