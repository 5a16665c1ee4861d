using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game's scenes on a clean engine, as the example builds them.</summary>
static class Play
{
	public static readonly string[] TileTags = { "Flat", "Laser", "Angled", "Ball", "Portal", "TempTile", "LRBlock", "UDBlock" };

	public static void Scene(int index, int saved = 0)
	{
		Engine.Reset();
		Scenes.Register();
		if (saved > 0) PlayerPrefs.SetInt("CurrentLevel", saved);
		Engine.Load(index);
	}

	/// <summary>Loads level 1 with the given rows and runs until the game has started.</summary>
	public static Control Level(params string[] rows)
	{
		Scene(1);
		Scenes.layouts[1] = rows;
		Engine.Load(2);
		return Started();
	}

	/// <summary>Opens the main menu with a saved level, then loads the given level from it, as the
	/// menu does.</summary>
	public static Control LevelFromMenu(int level, int saved = 0, params string[] rows)
	{
		Scene(1, saved);
		Engine.Frame();
		if (rows.Length > 0) Scenes.layouts[level] = rows;
		Find<MenuHandler>("MenuHandler").control.GetComponent<Control>().LoadLevel(level);
		Engine.Frame();
		return Started();
	}

	/// <summary>Runs the loaded level until its game has started.</summary>
	static Control Started()
	{
		Control control = Find<Control>("Control");
		for (int i = 0; i < 10 && !control.gameStarted; i++) Engine.Frame();
		return control;
	}

	/// <summary>Fires right and runs until another scene loads.</summary>
	public static void Win()
	{
		int level = Application.loadedLevel;
		Input.Press("right");
		for (int i = 0; i < 400 && Application.loadedLevel == level; i++) Engine.Frame();
	}

	public static T Find<T>(string tag) where T : class
	{
		return GameObject.FindGameObjectWithTag(tag).GetComponent<T>();
	}

	public static T[] All<T>(string tag) where T : class
	{
		return GameObject.FindGameObjectsWithTag(tag).Select(g => g.GetComponent<T>()).ToArray();
	}

	/// <summary>The components of a type on the active objects that have no tag.</summary>
	public static T[] Untagged<T>() where T : class
	{
		return All<T>("Untagged").Where(c => c != null).ToArray();
	}

	public static int ActiveTiles()
	{
		return TileTags.Sum(tag => GameObject.FindGameObjectsWithTag(tag).Length);
	}

	/// <summary>What the scripts print while the action runs.</summary>
	public static string Printed(Action action)
	{
		TextWriter before = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { action(); }
		finally { Console.SetOut(before); }
		return output.ToString();
	}

	public static void Near(float expected, float actual, float tolerance = 0.0001f)
	{
		Assert.InRange(actual, expected - tolerance, expected + tolerance);
	}
}
