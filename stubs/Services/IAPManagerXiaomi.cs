// Stands in for the Xiaomi in-app billing manager: lists products with prices; a purchase is never paid.
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManagerXiaomi
{
	public static readonly IAPManagerXiaomi instance = new IAPManagerXiaomi();
	// Set only by tests: buyProduct then reports the purchase as paid.
	public static bool testPays;
	// Registered by the shop panel that asks for a purchase.
	public Action onPurchaseSuccess;

	static readonly string[] prices = { "$0.99", "$1.99", "$2.99", "$4.99", "$0.99", "$1.99", "$0.99", "$1.99", "$0.99", "$1.99", "$0.99", "$1.99" };

	public Product getProductData(int productID)
	{
		return productID >= 0 && productID < prices.Length ? new Product(prices[productID]) : null;
	}

	public void requestProductData(Action onSuccess, Action onFail, bool showWaiting)
	{
		onSuccess();
	}

	public void buyProduct(int productID)
	{
		Debug.Log("IAP: product " + productID + (testPays ? " paid" : " not paid"));
		if (testPays && onPurchaseSuccess != null)
			onPurchaseSuccess();
	}
}
