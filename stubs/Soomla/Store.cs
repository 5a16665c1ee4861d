// Stand-in for the store SDK, not the billing service: it keeps the catalogue and the balances,
// and answers every purchase as unpaid. Only a test's own call (GiveItem, or raising a StoreEvents
// field) may give a balance or report a purchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soomla.Store
{
	public class VirtualItem
	{
		public string Name, Description, ItemId;

		public VirtualItem(string name, string description, string itemId)
		{
			Name = name;
			Description = description;
			ItemId = itemId;
		}
	}

	public class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;

		public PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId)
		{
			PurchaseType = purchaseType;
		}
	}

	public class VirtualGood : PurchasableVirtualItem
	{
		public VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	/// <summary>A good bought once and kept: its balance is 0 or 1.</summary>
	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	public class EquippableVG : LifetimeVG
	{
		public EquippableVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	public class UpgradeVG : LifetimeVG
	{
		public UpgradeVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public VirtualCurrencyPack(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { }
	}

	public class VirtualCategory
	{
	}

	public class PurchaseType
	{
	}

	public class MarketItem
	{
		public string ProductId;
		public double Price;
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price)
		{
			MarketItem = new MarketItem { ProductId = productId, Price = price };
		}
	}

	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem> OnMarketRefund;
		public static Action<PurchasableVirtualItem, string> OnItemPurchased;
		public static Action<EquippableVG> OnGoodEquipped;
		public static Action<EquippableVG> OnGoodUnEquipped;
		public static Action<VirtualGood, UpgradeVG> OnGoodUpgrade;
		public static Action OnBillingSupported;
		public static Action OnBillingNotSupported;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
		public static Action<PurchasableVirtualItem> OnItemPurchaseStarted;
		public static Action<string> OnUnexpectedErrorInStore;
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static Action OnRestoreTransactionsStarted;
		public static Action<bool> OnRestoreTransactionsFinished;
		public static Action OnSoomlaStoreInitialized;
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished;
	}

	public static class SoomlaStore
	{
		internal static Dictionary<string, int> balances;

		public static void Initialize(IStoreAssets assets)
		{
			balances = assets.GetGoods().Cast<VirtualItem>().Concat(assets.GetCurrencies()).Concat(assets.GetCurrencyPacks())
				.ToDictionary(item => item.ItemId, item => 0);
			if (StoreEvents.OnSoomlaStoreInitialized != null) StoreEvents.OnSoomlaStoreInitialized();
		}

		/// <summary>Nothing was paid, so nothing is restored.</summary>
		public static void RestoreTransactions()
		{
			if (StoreEvents.OnRestoreTransactionsStarted != null) StoreEvents.OnRestoreTransactionsStarted();
			if (StoreEvents.OnRestoreTransactionsFinished != null) StoreEvents.OnRestoreTransactionsFinished(true);
		}

		/// <summary>The stand-in's own: forgets the catalogue, the balances and every subscriber.</summary>
		public static void Reset()
		{
			balances = null;
			foreach (System.Reflection.FieldInfo field in typeof(StoreEvents).GetFields()) field.SetValue(null, null);
		}
	}

	public static class StoreInventory
	{
		public static int GetItemBalance(string itemId)
		{
			return SoomlaStore.balances[Known(itemId)];
		}

		/// <summary>Every purchase goes unpaid.</summary>
		public static void BuyItem(string itemId)
		{
			throw new InvalidOperationException("The purchase of " + Known(itemId) + " was not paid.");
		}

		/// <summary>The stand-in's own, for a test's call only: gives an item as if it were paid.</summary>
		public static void GiveItem(string itemId, int amount)
		{
			SoomlaStore.balances[Known(itemId)] += amount;
		}

		static string Known(string itemId)
		{
			if (SoomlaStore.balances == null) throw new InvalidOperationException("The store is not initialized.");
			if (!SoomlaStore.balances.ContainsKey(itemId)) throw new ArgumentException("Unknown item " + itemId);
			return itemId;
		}
	}
}
