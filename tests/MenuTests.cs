/*
 * Drives the intro and the main menu. It covers the intro's fade and its timed or clicked hand-off
 * to the menu, and the panels and escape handling. It also covers the level-select pages built
 * from the saved CurrentLevel and the locked and open level buttons. Finally it checks the music
 * and sound switches, whose off state must carry into a level and back to the menu.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Loads the menu scene with CurrentLevel set to saved (left unset when 0), then runs one frame
	/// so its startup code has run before the test uses it.
	/// </summary>
	static MenuHandler Menu(int saved = 0)
	{
		Play.Scene(1, saved);
		Engine.Frame();
		return Play.Find<MenuHandler>("MenuHandler");
	}

	[Fact]
	public void TheIntroFadesInAndLoadsTheMenuAtTheNinetyFirstStep()
	{
		Play.Scene(0);
		IntroHandler intro = Play.Untagged<IntroHandler>().Single();
		Text text = intro.companyText.GetComponent<Text>();
		Assert.Equal(0f, text.color.a);
		// Ten steps in, both the backdrop and the company text have reached alpha 0.4.
		Engine.Frame(10);
		Play.Near(0.4f, intro.GetComponent<SpriteRenderer>().color.a);
		Play.Near(0.4f, text.color.a);
		Assert.Equal(60, Application.targetFrameRate);
		// Ninety steps in, scene 0 is still loaded; the ninety-first step switches to scene 1.
		Engine.Frame(80);
		Assert.Equal(0, Application.loadedLevel);
		Engine.Frame();
		Assert.Equal(1, Application.loadedLevel);
		// Exactly one untagged Chartboost component exists once the menu is up.
		Assert.Single(Play.Untagged<ChartboostSDK.Chartboost>());
	}

	[Fact]
	public void AClickInTheIntroLoadsTheMenuAtTheNextStep()
	{
		Play.Scene(0);
		Engine.Frame(3);
		// The frame that reads the click still shows scene 0; the load shows on the frame after.
		Input.Click();
		Engine.Frame();
		Assert.Equal(0, Application.loadedLevel);
		Engine.Frame();
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void EachPanelHidesTheMainSubmenuAndBackFromSubBringsItBack()
	{
		MenuHandler menu = Menu();
		// Each pair is a method that opens a panel and the panel it must show; all of them return
		// through BackFromSub.
		foreach (var show in new (System.Action, GameObject)[] { (menu.ShowCredits, menu.credits), (menu.ShowHelp, menu.help), (menu.ShowSettings, menu.settings), (menu.ShowAdsMenu, menu.adsMenu) })
		{
			show.Item1();
			Assert.False(menu.mainSub.activeSelf);
			Assert.True(show.Item2.activeSelf);
			menu.BackFromSub();
			Assert.True(menu.mainSub.activeSelf);
			Assert.False(show.Item2.activeSelf);
		}
		menu.LevelSelect();
		Assert.False(menu.mainMenu.activeSelf);
		Assert.True(menu.levelSelect.activeSelf);
		menu.Back();
		Assert.True(menu.mainMenu.activeSelf);
		Assert.False(menu.levelSelect.activeSelf);
	}

	[Fact]
	public void EscapeBacksOutOneLayerAndQuitsFromTheMainSubmenu()
	{
		MenuHandler menu = Menu();
		menu.ShowHelp();
		// Escape steps out one layer per frame: from help to the main submenu, then from level
		// select to it. Only from the main submenu does it request a quit.
		Input.Press("escape");
		Engine.Frame();
		Assert.True(menu.mainSub.activeInHierarchy);
		Assert.False(menu.help.activeSelf);
		menu.LevelSelect();
		Input.Press("escape");
		Engine.Frame();
		Assert.True(menu.mainSub.activeInHierarchy);
		Assert.False(menu.levelSelect.activeSelf);
		Assert.False(Application.quitRequested);
		Input.Press("escape");
		Engine.Frame();
		Assert.True(Application.quitRequested);
	}

	/// <summary>
	/// Reads the single Text label under each of the four level buttons, in slot order.
	/// </summary>
	static string[] Labels(MenuHandler menu)
	{
		return new[] { menu.level1Object, menu.level2Object, menu.level3Object, menu.level4Object }.Select(b => b.GetComponentsInChildren<Text>().Single().text).ToArray();
	}

	[Fact]
	public void LevelSelectOpensOnTheSavedLevelsPageWithItsMarks()
	{
		// With level 6 saved, level select opens on page 2 (levels 5 to 8). Level 5 is won and
		// green, 6 is current and white, and 7 and 8 are locked and black.
		MenuHandler menu = Menu(6);
		menu.LevelSelect();
		Assert.Equal(2f, menu.slider.GetComponent<Slider>().value);
		Assert.Equal(new[] { "Level 5", "Level 6", "Level 7", "Level 8" }, Labels(menu));
		Image[] images = { menu.level1Image, menu.level2Image, menu.level3Image, menu.level4Image };
		Assert.Equal(new[] { Color.green, Color.white, Color.black, Color.black }, images.Select(i => i.color));
		Assert.Equal(new[] { menu.won, menu.current, menu.locked, menu.locked }, images.Select(i => i.sprite));

		// The slider value is set and the handler is called directly. Page 1 then shows levels 1
		// to 4, all below the saved level and so all won.
		menu.slider.GetComponent<Slider>().value = 1;
		menu.ValueChanged(1);
		Assert.Equal(new[] { "Level 1", "Level 2", "Level 3", "Level 4" }, Labels(menu));
		Assert.All(images, i => Assert.Same(menu.won, i.sprite));
	}

	[Fact]
	public void WithNothingSavedLevelOneIsCurrentOnPageOne()
	{
		MenuHandler menu = Menu();
		menu.LevelSelect();
		Assert.Equal("Level 1", Labels(menu)[0]);
		Assert.Same(menu.current, menu.level1Image.sprite);
		Assert.Same(menu.locked, menu.level2Image.sprite);
	}

	[Fact]
	public void ALockedLevelDoesNothingAndAnOpenOneLoadsWithTheButtonSound()
	{
		MenuHandler menu = Menu(6);
		menu.LevelSelect();
		AudioSource source = menu.GetComponent<AudioSource>();
		int sounds = source.played.Count;
		// Slots count within the page: slot 3 on page 2 is level 7, above the saved 6. It is
		// locked, so it plays no sound and does not leave the menu.
		menu.LoadLevel(3);
		Engine.Frame();
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(sounds, source.played.Count);

		// Slot 2 is level 6, the current one. The button sound plays at once and level select
		// hides; on the next frame scene 7 loads, one above the level number.
		menu.LoadLevel(2);
		Assert.Equal(sounds + 1, source.played.Count);
		Assert.False(menu.levelSelect.activeSelf);
		Engine.Frame();
		Assert.Equal(7, Application.loadedLevel);
		Assert.Equal("Level 6", Play.Find<Text>("LevelNum").text);
	}

	[Fact]
	public void WithNothingSavedMusicAndSoundStartOn()
	{
		MenuHandler menu = Menu();
		Assert.True(menu.musicCheckbox.isOn);
		Assert.True(menu.sfxCheckbox.isOn);
		Assert.True(menu.musicBox.GetComponent<AudioSource>().isPlaying);
		// With nothing saved, both switches start on and the code stores 10 for each.
		Assert.Equal(10, PlayerPrefs.GetInt("MusicOn"));
		Assert.Equal(10, PlayerPrefs.GetInt("SfxOn"));
	}

	[Fact]
	public void MusicAndSoundTurnOffAndStayOffAcrossScenes()
	{
		MenuHandler menu = Menu();
		menu.musicCheckbox.isOn = false;
		menu.MusicChange();
		menu.sfxCheckbox.isOn = false;
		menu.SFXChange();
		// Music off disables the music box's source. Sound off disables both the menu's source and
		// the control object's source, and each switch stores 1.
		Assert.False(menu.musicBox.GetComponent<AudioSource>().enabled);
		Assert.False(menu.GetComponent<AudioSource>().enabled);
		Assert.False(menu.control.GetComponent<AudioSource>().enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("MusicOn"));
		Assert.Equal(1, PlayerPrefs.GetInt("SfxOn"));

		// The level is loaded through the menu's control object, as the menu does, so the switch
		// state must survive into the new scene.
		menu.control.GetComponent<Control>().LoadLevel(1);
		Engine.Frame(10);
		Control level = Play.Find<Control>("Control");
		Assert.False(level.GetComponent<AudioSource>().enabled);
		Input.Press("right");
		Engine.Frame(20);
		// Firing in the level plays nothing, because the level's Control source stays disabled.
		Assert.Empty(level.GetComponent<AudioSource>().played);

		Input.Press("escape");
		Engine.Frame(2);
		// Escape returns to the kept menu, where the checkbox and both sources still show off.
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(menu.musicCheckbox.isOn);
		Assert.False(menu.musicBox.GetComponent<AudioSource>().enabled);
		Assert.False(Play.Find<Control>("Control").GetComponent<AudioSource>().enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("MusicOn"));
		Assert.Equal(1, PlayerPrefs.GetInt("SfxOn"));
	}
}
