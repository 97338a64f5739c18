/*
 * Builds a StoreKitProduct from a Properties bag, copying its sku, title, description and price
 * strings and leaving the currency symbol empty.
 */
using UnityEngine;

public class StoreKitProductFactory
{
    public StoreKitProductFactory()
    {

    }

    public StoreKitProduct FromProperties(Properties properties)
    {
        return new StoreKitProduct
        {
            productIdentifier = properties.GetString("sku"),
            title = properties.GetString("title"),
            description = properties.GetString("description"),
            currencySymbol = string.Empty,
            price = properties.GetString("price")
        };
    }
}
