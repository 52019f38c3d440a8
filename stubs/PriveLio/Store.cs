// Stand-in for the PriveLio shop and wallet. Billing answers unpaid: restore finds nothing and
// IsRich stays false until the wallet holds "adfree". The wallet keeps real counts in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PriveLio
{
	public class ShopItem
	{
		public class Package
		{
			public string itemId;
			public int count;
		}

		public string id;
		public string priceId;
		public string name;
		public bool consumable;
		public Package[] rewards;
	}

	public class InventoryItem
	{
		public string itemId;
		public int count;
	}

	public static class Wallet
	{
		public static int GetItemCount(string itemId) { return PlayerPrefs.GetInt("Wallet." + itemId); }

		public static InventoryItem Get(string itemId)
		{
			if (!PlayerPrefs.HasKey("Wallet." + itemId)) return null;
			return new InventoryItem { itemId = itemId, count = GetItemCount(itemId) };
		}

		public static void Gain(string itemId, int count, string reason) { PlayerPrefs.SetInt("Wallet." + itemId, GetItemCount(itemId) + count); }

		public static void Gain(ShopItem item, string reason)
		{
			foreach (ShopItem.Package p in item.rewards) Gain(p.itemId, p.count, reason);
		}

		public static void Use(string itemId, int count) { PlayerPrefs.SetInt("Wallet." + itemId, GetItemCount(itemId) - count); }

		public static void Save() { PlayerPrefs.Save(); }
	}
}

namespace PriveLio.Store
{
	public class UncleBill
	{
		public static bool IsRich { get { return Wallet.GetItemCount("adfree") > 0; } }

		public static void RestoreAllPurchases(Action<string[]> onDone)
		{
			Debug.Log("[Billing] restore: nothing was bought");
			onDone(new string[0]);
		}

		public static void OpenStore() { Debug.Log("[Billing] store page opened"); }

		public ShopItem GetShopItemByID(string id) { return Items().FirstOrDefault(i => i.id == id); }

		public ShopItem GetShopItemByPriceID(string priceId) { return Items().FirstOrDefault(i => i.priceId == priceId); }

		/// <summary>"adfree" and each pack of packlist, lowercased; each gives one of itself.</summary>
		static IEnumerable<ShopItem> Items()
		{
			var ids = new List<string> { "adfree" };
			ids.AddRange(((TextAsset)Resources.Load("packlist")).text.Split('\n').Select(n => n.ToLower()));
			return ids.Select(id => new ShopItem { id = id, priceId = "price." + id, name = id, rewards = new[] { new ShopItem.Package { itemId = id, count = 1 } } });
		}
	}
}
