using System;
using System.Collections.Generic;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes in code, as the engine would load them: the objects, tags, layers,
/// components and the fields the scripts expect set, with blank sprites and clips.
/// </summary>
public static class Scenes
{
	public const int BlockLayer = 8, BeamLayer = 9;

	/// <summary>
	/// The example's own level: an emitter facing right with a wall behind it, a green ball in its
	/// row and a green portal further on.
	/// </summary>
	public static readonly string[] DefaultLayout = { "##########", "#>..g..G.#", "##########" };

	/// <summary>Layouts by level number; a level without one gets DefaultLayout.</summary>
	public static readonly Dictionary<int, string[]> layouts = new Dictionary<int, string[]>();

	static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
	static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	public static Sprite Art(string name)
	{
		if (!sprites.ContainsKey(name)) sprites[name] = new Sprite(name);
		return sprites[name];
	}

	public static AudioClip Sound(string name)
	{
		if (!clips.ContainsKey(name)) clips[name] = new AudioClip(name);
		return clips[name];
	}

	/// <summary>Registers the scenes under the names and indices the scripts use.</summary>
	public static void Register()
	{
		layouts.Clear();
		Engine.AddScene("Intro", Intro);
		Engine.AddScene("MainMenu", MainMenu);
		for (int level = 1; level <= 40; level++)
		{
			int number = level;
			Engine.AddScene("Level" + level, () => Level(layouts.ContainsKey(number) ? layouts[number] : DefaultLayout));
		}
		Engine.AddScene("LevelDONE", LevelDone);
	}

	static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
	{
		GameObject g = new GameObject(name) { tag = tag };
		if (parent != null) g.transform.parent = parent;
		return g;
	}

	static void Intro()
	{
		GameObject intro = Make("Intro");
		intro.AddComponent<SpriteRenderer>().sprite = Art("logo");
		GameObject text = Make("CompanyText");
		text.AddComponent<Text>().color = new Color(1, 1, 1, 0);
		GameObject chartboost = Make("Chartboost");
		chartboost.AddComponent<Chartboost>();
		IntroHandler handler = intro.AddComponent<IntroHandler>();
		handler.companyText = text;
		handler.Chartboost = chartboost;
	}

	/// <summary>The camera, and a Control with its sound, restart button and background template.</summary>
	static GameObject Common()
	{
		GameObject camera = Make("Main Camera", null, "MainCamera");
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>().orthographicSize = 9;
		camera.AddComponent<CameraBehavior>();

		GameObject background = Engine.MakeTemplate(Make("Background", null, "Background"));
		background.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.3f);
		FancyBackground fancy = background.AddComponent<FancyBackground>();
		fancy.normalImage = Art("background");
		fancy.victoryImage = Art("backgroundVictory");

		GameObject control = Make("Control", null, "Control");
		control.AddComponent<AudioSource>();
		Control script = control.AddComponent<Control>();
		script.Background = background;
		script.RestartButton = Make("RestartButton");
		script.fillHole = Sound("fillHole");
		script.victory = Sound("victory");
		script.laserFire = Sound("laserFire");
		script.loss = Sound("loss");
		script.wallBurst = Sound("wallBurst");
		script.glassBurst = Sound("glassBurst");
		return control;
	}

	static void MainMenu()
	{
		GameObject control = Common();
		GameObject menu = Make("Menu", null, "MenuHandler");
		control.GetComponent<Control>().MenuHandler = menu;
		MenuHandler handler = menu.AddComponent<MenuHandler>();
		menu.AddComponent<ExampleWindow>();
		menu.AddComponent<AudioSource>();
		handler.control = control;
		handler.buttonPress = Sound("buttonPress");
		handler.won = Art("won");
		handler.current = Art("current");
		handler.locked = Art("locked");

		handler.mainMenu = Make("MainMenu", menu.transform);
		handler.mainSub = Make("MainSub", handler.mainMenu.transform);
		handler.settings_button = Make("SettingsButton", handler.mainSub.transform);
		handler.adsMenu_button = Make("AdsButton", handler.mainSub.transform);
		handler.settings = Make("Settings", handler.mainMenu.transform);
		handler.musicCheckbox = Make("MusicToggle", handler.settings.transform).AddComponent<Toggle>();
		handler.sfxCheckbox = Make("SfxToggle", handler.settings.transform).AddComponent<Toggle>();
		handler.credits = Make("Credits", handler.mainMenu.transform);
		handler.help = Make("Help", handler.mainMenu.transform);
		handler.adsMenu = Make("AdsMenu", handler.mainMenu.transform);
		foreach (GameObject panel in new[] { handler.settings, handler.credits, handler.help, handler.adsMenu }) panel.SetActive(false);

		handler.levelSelect = Make("LevelSelect", menu.transform);
		handler.slider = Make("Slider", handler.levelSelect.transform);
		handler.slider.AddComponent<Slider>().value = 1;
		GameObject[] buttons = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			buttons[i] = Make("Level" + (i + 1) + "Button", handler.levelSelect.transform);
			buttons[i].AddComponent<Image>();
			Make("Label", buttons[i].transform).AddComponent<Text>();
		}
		handler.level1Object = buttons[0];
		handler.level2Object = buttons[1];
		handler.level3Object = buttons[2];
		handler.level4Object = buttons[3];
		handler.level1Image = buttons[0].GetComponent<Image>();
		handler.level2Image = buttons[1].GetComponent<Image>();
		handler.level3Image = buttons[2].GetComponent<Image>();
		handler.level4Image = buttons[3].GetComponent<Image>();
		handler.levelSelect.SetActive(false);

		handler.musicBox = Make("MusicBox", menu.transform);
		handler.musicBox.AddComponent<MusicBox>().music = Sound("music");
		handler.musicBox.AddComponent<AudioSource>().clip = Sound("music");

		GameObject fade = Make("Fade", menu.transform, "Fade");
		fade.AddComponent<Image>().enabled = false;
		Make("FadeText", fade.transform).AddComponent<Text>().enabled = false;
	}

	static void LevelDone()
	{
		Common();
		Make("GameWon", null, "GameWon").AddComponent<Text>().text = "You won!";
	}

	/// <summary>
	/// A level from rows of cells, one unit apart, the first row at y 6 and the first column at x
	/// -10: # wall, &gt; v &lt; ^ emitter by facing (its block is the cell behind it), 1 to 4
	/// angled tile, g b o ball, G B O portal and x y z temp tile by colour (green, blue, orange),
	/// L left-right block, U up-down block; anything else is empty.
	/// </summary>
	public static void Level(string[] rows)
	{
		Common();
		GameObject beam = Engine.MakeTemplate(Make("LaserBeam"));
		beam.layer = BeamLayer;
		beam.AddComponent<SpriteRenderer>();
		beam.AddComponent<BoxCollider2D>();
		LaserBeamBlock block = beam.AddComponent<LaserBeamBlock>();
		block.sprite = Art("beam");
		block.spriteCollide = Art("beamEnd");
		block.spriteAngled = Art("beamAngled");
		block.widened = new[] { Art("beamWide") };

		GameObject shards = Engine.MakeTemplate(Make("Explosion"));
		shards.AddComponent<SpriteRenderer>();
		Explosion explosion = shards.AddComponent<Explosion>();
		explosion.glassShards = Shards("glass");
		explosion.ballShardsGreen = Shards("green");
		explosion.ballShardsBlue = Shards("blue");
		explosion.ballShardsOrange = Shards("orange");
		explosion.sparkle = Art("sparkle");

		Make("LevelNum", null, "LevelNum").AddComponent<Text>();
		Transform manager = Make("TileManager").transform;
		manager.gameObject.AddComponent<TileManager>();
		for (int row = 0; row < rows.Length; row++)
		{
			for (int column = 0; column < rows[row].Length; column++)
			{
				Tile(rows[row][column], new Vector3(column - 10, 6 - row, 0), manager, beam, shards);
			}
		}
	}

	static Sprite[] Shards(string colour)
	{
		return new[] { Art(colour + "Shard1"), Art(colour + "Shard2"), Art(colour + "Shard3") };
	}

	static void Tile(char cell, Vector3 position, Transform manager, GameObject beam, GameObject shards)
	{
		string facings = ">v<^", angles = "1234", balls = "gbo", portals = "GBO", temps = "xyz";
		if ("#LU".IndexOf(cell) < 0 && (facings + angles + balls + portals + temps).IndexOf(cell) < 0) return;
		GameObject tile = Make("Tile", manager);
		tile.transform.position = position;
		tile.layer = BlockLayer;
		tile.AddComponent<AutoTileSetSprite>();
		SpriteRenderer renderer = tile.AddComponent<SpriteRenderer>();
		if (facings.IndexOf(cell) >= 0)
		{
			tile.tag = "Laser";
			tile.layer = 0;
			LaserPointer pointer = tile.AddComponent<LaserPointer>();
			pointer.laserBeamTemplate = beam;
			pointer.blockLayer = 1 << BlockLayer;
			pointer.rightIdle = Art("rightIdle");
			pointer.downIdle = Art("downIdle");
			pointer.leftIdle = Art("leftIdle");
			pointer.upIdle = Art("upIdle");
			pointer.rightFire = Art("rightFire");
			pointer.downFire = Art("downFire");
			pointer.leftFire = Art("leftFire");
			pointer.upFire = Art("upFire");
			renderer.sprite = new[] { pointer.rightIdle, pointer.downIdle, pointer.leftIdle, pointer.upIdle }[facings.IndexOf(cell)];
			return;
		}
		tile.AddComponent<BoxCollider2D>();
		if (cell == '#')
		{
			tile.tag = "Flat";
			renderer.sprite = Art("wall");
		}
		else if (cell == 'L' || cell == 'U')
		{
			tile.tag = cell == 'L' ? "LRBlock" : "UDBlock";
			renderer.sprite = Art(tile.tag);
			if (cell == 'L') tile.AddComponent<LRBlock>().blockLayer = 1 << BlockLayer;
			else tile.AddComponent<UDBlock>().blockLayer = 1 << BlockLayer;
		}
		else if (angles.IndexOf(cell) >= 0)
		{
			tile.tag = "Angled";
			AngledTile angled = tile.AddComponent<AngledTile>();
			angled.laserBeamTemplate = beam;
			angled.angle1 = Art("angle1");
			angled.angle2 = Art("angle2");
			angled.angle3 = Art("angle3");
			angled.angle4 = Art("angle4");
			angled.altAngle1 = Art("altAngle1");
			angled.altAngle2 = Art("altAngle2");
			angled.altAngle3 = Art("altAngle3");
			angled.altAngle4 = Art("altAngle4");
			renderer.sprite = Art("angle" + cell);
		}
		else if (balls.IndexOf(cell) >= 0)
		{
			tile.tag = "Ball";
			EnergyBall ball = tile.AddComponent<EnergyBall>();
			ball.color = balls.IndexOf(cell) + 1;
			ball.explosionShards = shards;
			ball.laserLayer = 1 << BeamLayer;
			ball.unfrozen = Art("ballUnfrozen" + ball.color);
			renderer.sprite = Art("ballFrozen" + ball.color);
		}
		else if (portals.IndexOf(cell) >= 0)
		{
			tile.tag = "Portal";
			Portal portal = tile.AddComponent<Portal>();
			portal.color = portals.IndexOf(cell) + 1;
			portal.explosion = shards;
			portal.blockLayer = 1 << BlockLayer;
			portal.filledPicture = Art("portalFilled" + portal.color);
			renderer.sprite = Art("portal" + portal.color);
		}
		else
		{
			tile.tag = "TempTile";
			TempTile temp = tile.AddComponent<TempTile>();
			temp.color = temps.IndexOf(cell) + 1;
			temp.blockLayer = 1 << BlockLayer;
			renderer.sprite = Art("temp" + temp.color);
		}
	}
}
