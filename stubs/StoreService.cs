// Stand-in for the store's purchase service: every purchase answers unpaid.
using System;
using PriveLio;
using UnityEngine;

public static class StoreService
{
	public static void ProcessBuyItem(ShopItem item, Action<bool> onDone)
	{
		Debug.Log("[Billing] purchase of " + (item == null ? "nothing" : item.id) + ": not paid");
		onDone(false);
	}
}
