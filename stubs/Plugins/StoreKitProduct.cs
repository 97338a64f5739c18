// Stands in for the store plug-in's product record.
public class StoreKitProduct
{
	public string productIdentifier;
	public string title;
	public string description;
	public string price;
	public string currencySymbol;
}
