/*
 * Shows a one-off offer. displayWithSku stores the SKU, places the dialog, sets the button texture
 * and fills "{n}" and "{price}" in the description. Pressing the button broadcasts a purchase
 * message, queues the purchase and hides the dialog.
 */
using UnityEngine;

public class IAPOfferDialog : MonoBehaviour {
	public SpriteText _header;
	public SpriteText _discountText;
	public SpriteText _description;
	public EZUIButton _button;
	
	private string _sku;
	
	int quantity = 50000;
	string prices = "$0.99";
	
	public void displayWithSku(string sku, Vector3 position, Texture2D img)
	{
		_sku = sku;
		
		transform.localPosition = position;
		
		_button.renderer.material.mainTexture = img;
	
		// Replaces placeholders in the current text, so a second call finds none left. A quantity
		// of 50000 formats as "50,000".
		_description.Text = _description.Text.Replace("{n}", quantity.ToString("n0"));
		_description.Text = _description.Text.Replace("{price}", prices); 
	}
	
	void userClosed()
	{
		Rendering.HideObject(transform);
		DestroyObject(this); // temporarily destroy to avoid further irritation
	}
	
	#region button callbacks
	void buttonPressed ()
	{
		Debug.Log(_sku);
		Messenger<string>.Broadcast("store_purchased_happyhour", "aquapop.consumable.coinpack_1");
		StoreManager.instance.QueuePurchaseAndLoad(_sku);
		userClosed ();
	}
	#endregion
}
