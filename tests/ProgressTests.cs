/*
 * Follows levels started from the menu. Winning shakes the camera, plays the victory sound and
 * swaps in victory backgrounds before the next scene loads. The saved CurrentLevel rises only when
 * the won level is the saved one. The last level leads to a further scene and a GameBeaten count,
 * and r and escape restart or leave the level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests
{
	[Fact]
	public void WinningCelebratesThenSavesAndLoadsTheNextLevel()
	{
		Control control = Play.LevelFromMenu(1);
		LaserPointer laser = Play.Find<LaserPointer>("Laser");
		Transform camera = GameObject.FindGameObjectWithTag("MainCamera").transform;
		Vector3 rest = camera.position;
		Input.Press("right");
		// Runs until gameLocked, at most 300 steps; the celebration is checked one step later.
		for (int i = 0; i < 300 && !control.gameLocked; i++) Engine.Frame();
		Engine.Frame();
		Assert.NotEqual(rest, camera.position);
		Assert.Contains(Scenes.Sound("victory"), control.GetComponent<AudioSource>().played);
		Assert.All(GameObject.FindGameObjectsWithTag("Background"), b => Assert.Same(Scenes.Art("backgroundVictory"), b.GetComponent<SpriteRenderer>().sprite));
		Assert.Equal(-1, laser.directionFiring);
		// The step after the lock plus 63 more keep scene 2; the 65th step after the lock loads
		// scene 3, and CurrentLevel is saved as 2.
		Engine.Frame(63);
		Assert.Equal(2, Application.loadedLevel);
		Engine.Frame();
		Assert.Equal(3, Application.loadedLevel);
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
	}

	[Fact]
	public void WinningAnEarlierLevelGoesBackToTheMenuAndKeepsTheSavedLevel()
	{
		// A win below the saved level returns to scene 1 instead of the next level's scene.
		Play.LevelFromMenu(2, 5);
		Play.Win();
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(5, PlayerPrefs.GetInt("CurrentLevel"));
	}

	[Fact]
	public void WinningTheLastLevelShowsLevelDoneOnceThenTheMenu()
	{
		// Winning level 40 (scene 41) loads scene 42 and saves 42, with GameBeaten set to 1.
		// MoveToBlank then raises GameBeaten to 2, and 26 steps later the menu loads.
		Play.LevelFromMenu(40, 40);
		Play.Win();
		Assert.Equal(42, Application.loadedLevel);
		Assert.Equal(42, PlayerPrefs.GetInt("CurrentLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("GameBeaten"));
		Engine.Frame();
		Play.Find<CameraBehavior>("MainCamera").MoveToBlank();
		Assert.Equal(2, PlayerPrefs.GetInt("GameBeaten"));
		Engine.Frame(26);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void RShowsInALevelAndRestartsItWithTheButtonSound()
	{
		Control control = Play.LevelFromMenu(1);
		Assert.True(control.RestartButton.activeSelf);
		AudioSource menu = Play.Find<AudioSource>("MenuHandler");
		int sounds = menu.played.Count;
		Input.Press("r");
		Engine.Frame();
		// The button sound plays exactly once, on the kept MenuHandler object's source rather than
		// the level's.
		Assert.Equal(Scenes.Sound("buttonPress"), menu.played.Skip(sounds).Single());
		Assert.Equal(2, Application.loadedLevel);
		Assert.NotSame(control, Play.Find<Control>("Control"));
	}

	[Fact]
	public void EscapeGoesBackToTheKeptMenuWhichShowsLevelSelect()
	{
		Play.LevelFromMenu(1);
		MenuHandler menu = Play.Find<MenuHandler>("MenuHandler");
		Input.Press("escape");
		Engine.Frame(2);
		Assert.Equal(1, Application.loadedLevel);
		// Only one MenuHandler exists after the return, the same one carried out of the menu. It
		// reopens on level select with the restart button hidden.
		Assert.Same(menu, Play.All<MenuHandler>("MenuHandler").Single());
		Assert.True(menu.levelSelect.activeSelf);
		Assert.False(menu.mainMenu.activeSelf);
		Assert.False(Play.Find<Control>("Control").RestartButton.activeSelf);
	}
}
