/*
 * Checks the step between levels: on Android past level five an interstitial is printed, and
 * Time.timeScale stays 0 with Fade on until MenuHandler.CloseAd, while in the other cases the next
 * scene loads at once at full speed. WinOn wins the level and returns what the next 65 frames
 * print.
 */
using System.Collections.Generic;
using Soomla.Store;
using Soomla.Store.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdTests
{
	/// <summary>Wins the level with a swipe right on a phone, or the right key on a desktop, up to
	/// the moment the ad step comes.</summary>
	static string WinOn(RuntimePlatform platform)
	{
		Application.platform = platform;
		Control control = Play.Find<Control>("Control");
		// A touch that begins at the origin and ends 100 units to the right on the next frame
		// makes the swipe, and the key press covers a desktop.
		Input.SetTouches(new Touch(TouchPhase.Began, Vector2.zero));
		Input.Press("right");
		Engine.Frame();
		Input.SetTouches(new Touch(TouchPhase.Ended, new Vector2(100, 0)));
		for (int i = 0; i < 300 && !control.gameLocked; i++) Engine.Frame();
		return Play.Printed(() => Engine.Frame(65));
	}

	[Fact]
	public void PastLevelFiveOnAPhoneAnInterstitialFreezesTimeUntilItIsClosed()
	{
		Play.LevelFromMenu(6, 6);
		string printed = WinOn(RuntimePlatform.Android);
		Assert.Contains("Interstitial shown at Default", printed);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Play.Find<Image>("Fade").enabled);
		Engine.Frame(10);
		Assert.Equal(7, Application.loadedLevel);

		Play.Find<MenuHandler>("MenuHandler").CloseAd();
		Engine.Frame(10);
		Assert.Equal(8, Application.loadedLevel);
		Assert.Equal(7, PlayerPrefs.GetInt("CurrentLevel"));
		Assert.True(Play.Find<Control>("Control").gameStarted);
	}

	[Theory]
	[InlineData(RuntimePlatform.Android, 6, true)]
	[InlineData(RuntimePlatform.Android, 5, false)]
	[InlineData(RuntimePlatform.WindowsPlayer, 6, false)]
	public void WithAdsRemovedAtLevelFiveOrOnADesktopTheNextLevelLoadsAtOnce(RuntimePlatform platform, int level, bool removed)
	{
		Play.LevelFromMenu(level, level);
		if (removed) StoreEvents.OnMarketPurchase(PuzzlebeamsAssets.NO_ADS_LTVG, "", new Dictionary<string, string>());
		string printed = WinOn(platform);
		Assert.DoesNotContain("Interstitial", printed);
		Assert.Equal(1f, Time.timeScale);
		// Level n sits in scene n + 1, as the first test shows with level 6 in scene 7, so n + 2
		// is the next level's scene.
		Assert.Equal(level + 2, Application.loadedLevel);
	}
}
