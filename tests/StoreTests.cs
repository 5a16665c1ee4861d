/*
 * Checks how the menu's store code decides whether adverts are removed. It restores on start,
 * answers a buy with no payment, and follows the owned balance and purchase or refund events. When
 * the check keeps failing, it retries before keeping the saved value. Each case reads its result
 * from the unlockedAds preference, the settings button's position and the ads button, often
 * alongside output captured with Play.Printed.
 */
using System.Collections.Generic;
using Soomla.Store;
using Soomla.Store.Example;
using UnityEngine;
using Xunit;

public class StoreTests
{
	/// <summary>
	/// Set by each test after the menu scene loads, for AssertAdsRemoved to read.
	/// </summary>
	static MenuHandler menu;

	static string StartMenu()
	{
		Play.Scene(1);
		menu = Play.Find<MenuHandler>("MenuHandler");
		// The store starts on the first frame, so that frame's printed text is returned.
		return Play.Printed(() => Engine.Frame());
	}

	/// <summary>
	/// Removed means unlockedAds is 1, the settings button sits at x 0 instead of -200, and the ads
	/// button is hidden.
	/// </summary>
	static void AssertAdsRemoved(bool removed)
	{
		Assert.Equal(removed ? 1 : 0, PlayerPrefs.GetInt("unlockedAds"));
		Assert.Equal(new Vector3(removed ? 0 : -200, -94, 0), menu.settings_button.transform.localPosition);
		Assert.Equal(!removed, menu.adsMenu_button.activeSelf);
	}

	[Fact]
	public void TheMenuStartsTheStoreRestoresNothingAndShowsTheAdsButton()
	{
		Play.Scene(1);
		menu = Play.Find<MenuHandler>("MenuHandler");
		bool restored = false;
		// Subscribed before the first frame so that the restore raised at start is seen.
		StoreEvents.OnRestoreTransactionsFinished += success => restored = true;
		string printed = Play.Printed(() => Engine.Frame());
		Assert.True(restored);
		Assert.Contains("Number of items: 0", printed);
		Assert.Equal(0, StoreInventory.GetItemBalance(PuzzlebeamsAssets.NO_ADS_LIFETIME_PRODUCT_ID));
		AssertAdsRemoved(false);
	}

	[Fact]
	public void TheBuyButtonIsAnsweredUnpaidAndTheAdsStay()
	{
		StartMenu();
		string printed = Play.Printed(() => menu.GetComponent<ExampleWindow>().AdRemovalEvent());
		Assert.Contains("Purchase was not completed.", printed);
		AssertAdsRemoved(false);
	}

	[Fact]
	public void AnOwnedRemoveAdsHidesTheAdsButtonAndARefundBringsItBack()
	{
		StartMenu();
		StoreInventory.GiveItem(PuzzlebeamsAssets.NO_ADS_LIFETIME_PRODUCT_ID, 1);
		menu.GetComponent<ExampleWindow>().CheckAdsRemoved();
		AssertAdsRemoved(true);

		// A refund event for the good brings the button back and a purchase event hides it again,
		// with no further call to CheckAdsRemoved.
		StoreEvents.OnMarketRefund(PuzzlebeamsAssets.NO_ADS_LTVG);
		AssertAdsRemoved(false);
		StoreEvents.OnMarketPurchase(PuzzlebeamsAssets.NO_ADS_LTVG, "", new Dictionary<string, string>());
		AssertAdsRemoved(true);
	}

	[Fact]
	public void WhileTheStoreThrowsTheCheckRetriesThreeTimesThenKeepsTheSavedValue()
	{
		StartMenu();
		PlayerPrefs.SetInt("unlockedAds", 1);
		// After the reset, the check prints "Trying again..." three times within 150 frames
		// without giving up. The next frame gives up, and unlockedAds keeps its saved 1.
		SoomlaStore.Reset();
		string printed = Play.Printed(() =>
		{
			menu.GetComponent<ExampleWindow>().CheckAdsRemoved();
			Engine.Frame(150);
		});
		Assert.Equal(3, printed.Split("Trying again...").Length - 1);
		Assert.DoesNotContain("Giving up", printed);
		printed = Play.Printed(() => Engine.Frame());
		Assert.Contains("Failed 3 times. Giving up.", printed);
		AssertAdsRemoved(true);
	}

	[Fact]
	public void TheEventHandlerKeepsUnlockedAdsInStepWithPurchasesAndRefunds()
	{
		StartMenu();
		// Constructed only for its effect on creation; the object is not kept.
		new ExampleEventHandler();
		StoreEvents.OnMarketPurchase(PuzzlebeamsAssets.NO_ADS_LTVG, "", new Dictionary<string, string>());
		Assert.Equal(1, PlayerPrefs.GetInt("unlockedAds"));
		StoreEvents.OnMarketRefund(PuzzlebeamsAssets.NO_ADS_LTVG);
		Assert.Equal(0, PlayerPrefs.GetInt("unlockedAds"));
	}
}
