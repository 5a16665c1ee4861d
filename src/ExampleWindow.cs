/*
 * Keeps the unlockedAds flag in PlayerPrefs in step with the store. On start it subscribes to
 * purchase and refund events, initializes the store with the PuzzlebeamsAssets catalogue, then
 * checks the no-ads item's balance. Purchases and refunds set the flag directly, without checking
 * the balance. Each of these paths ends by asking the MenuHandler on the same GameObject to
 * refresh ads.
 */
using UnityEngine;
using System.Collections.Generic;

using Soomla.Store;

public class ExampleWindow : MonoBehaviour
{
	public static List<LifetimeVG> LifetimeVGItems = null;
	
	void Start ()
	{
		//Subscribe
		StoreEvents.OnMarketPurchase += onMarketPurchase;
		StoreEvents.OnMarketRefund += onMarketRefund;
		StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
		
		//START STORE
		SoomlaStore.Initialize(new Soomla.Store.Example.PuzzlebeamsAssets());
		
		StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
		CheckAdsRemoved();
	}
	
	void Update ()
	{
	}
	
	public void onSoomlaStoreInitialized() {
    }
	
	public void onMarketItemsRefreshFinished(List<MarketItem> marketItems) {
    }
	
	/// <summary>
	/// Counts retries across calls and is never reset, so at most three retries happen for this
	/// component.
	/// </summary>
	int counter = 0;
	/// <summary>
	/// Restores transactions and reads the no-ads balance. If the read throws, bal stays -1,
	/// neither flag write runs, and the stored value is kept.
	/// </summary>
	public void CheckAdsRemoved()
	{
		print ("Restoring Google Play transactions...");
		int bal = -1;
		try
		{
			SoomlaStore.RestoreTransactions();
			bal = StoreInventory.GetItemBalance(Soomla.Store.Example.PuzzlebeamsAssets.NO_ADS_LTVG.ItemId);
		}
		catch (System.Exception ex)
		{
			Debug.Log(string.Empty + ex.Message);
			//tried fewer than 3 times
			
			if (counter < 3)
			{
				print ("Trying again...");
				// Retries by method name after one second; returning here skips the flag update
				// and the refresh until a later attempt.
				Invoke ("CheckAdsRemoved", 1);
				counter++;
				return;
			}
			
			else
			{
				// After the third retry fails, execution falls through with bal at -1, so the
				// existing flag is kept and ads are still refreshed.
				print ("Failed 3 times. Giving up.");
			}
		}
		
		if (bal == 1)
		{
			PlayerPrefs.SetInt("unlockedAds", 1);
		}
		
		if (bal == 0)
		{
			PlayerPrefs.SetInt("unlockedAds", 0);
		}
		
		print ("Number of items: " + bal);
		print ("UnlockedAds value is: " + PlayerPrefs.GetInt("unlockedAds"));
		gameObject.GetComponent<MenuHandler>().RefreshAds();
	}
	
	public void AdRemovalEvent()
	{
		try
		{
			StoreInventory.BuyItem(Soomla.Store.Example.PuzzlebeamsAssets.NO_ADS_LTVG.ItemId);
			print ("Purchase completed successfully!");
		}
		catch (System.Exception ex)
		{
			print ("Purchase was not completed.");
		 	Debug.Log(string.Empty + ex.Message);
		}
		// Runs whether or not BuyItem threw, so the flag reflects the balance after the attempt.
		CheckAdsRemoved();
	}
	
	public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
		PlayerPrefs.SetInt("unlockedAds", 1);
		gameObject.GetComponent<MenuHandler>().RefreshAds();
    }
	
	public void onMarketRefund(PurchasableVirtualItem pvi) {
		PlayerPrefs.SetInt("unlockedAds", 0);
		gameObject.GetComponent<MenuHandler>().RefreshAds();
    }
}
