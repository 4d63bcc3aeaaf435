// Stand-in for the phone's billing side (the Java side of the game's activity, reached through
// AndroidJavaClass): once the game runs, it sends the store's data of each of the game's products
// to the object that holds InfoManager, as UnitySendMessage does: the product's id, then its price
// as the store writes it and its plain amount. The prices are the stand-in's own list. Nothing else
// of billing is here: a purchase never completes and a restore finds nothing.
using UnityEngine;

public static class Store
{
	// In the order of BurstlyBinding.Purchases: each episode, then all of them.
	private static readonly string[] Prices = { "0.99", "0.99", "0.99", "0.99", "0.99", "2.99" };

	public static void SendProducts()
	{
		BurstlyBinding.InitPurchases(true);
		for (int i = 0; i < Prices.Length; i++)
		{
			Engine.UnitySendMessage("#InfoManager", "ProductCallbackName", BurstlyBinding.m_Purchases[i]);
			Engine.UnitySendMessage("#InfoManager", "ProductCallbackValue", "€" + Prices[i]);
			Engine.UnitySendMessage("#InfoManager", "ProductCallbackPrice", Prices[i]);
		}
	}
}
