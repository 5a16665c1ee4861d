using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: registers the scenes, loads the intro and runs frames, following input lines (a key
/// name, click, wait N, or a public method of the menu, Control or camera with its argument). With
/// no input lines it skips the intro, opens level select, loads level 1, fires right and runs until
/// Level2 loads.
/// </summary>
public static class Program
{
	static readonly string[] Keys = { "right", "down", "left", "up", "space", "r", "escape" };

	public static void Main()
	{
		Scenes.Register();
		Engine.sceneLoaded = (index, name) => Console.WriteLine("Loading scene " + index + ": " + name);
		Engine.Load(0);

		List<string> lines = new List<string>();
		if (Console.IsInputRedirected)
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line.Trim());
		}
		bool demo = lines.Count(l => l.Length > 0) == 0;
		if (demo) lines = new List<string> { "click", "LevelSelect", "LoadLevel 1", "wait 10", "right" };

		foreach (string line in lines.Where(l => l.Length > 0))
		{
			Follow(line);
			if (Application.quitRequested) break;
		}
		for (int frame = 0; demo && Application.loadedLevel != 3 && frame < 3000; frame++) Engine.Frame();
		if (Application.quitRequested) Console.WriteLine("Quit");
	}

	static void Follow(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words[0] == "wait" && words.Length == 2)
		{
			Engine.Frame(int.Parse(words[1]));
			return;
		}
		if (Keys.Contains(words[0])) Input.Press(words[0]);
		else if (words[0] == "click") Input.Click();
		else if (!CallMethod(words)) Console.WriteLine("Unknown input: " + line);
		Engine.Frame();
	}

	/// <summary>
	/// Calls a public method as its button would, waiting up to 200 frames for a scene that has it,
	/// then one more so that the scene has started.
	/// </summary>
	static bool CallMethod(string[] words)
	{
		for (int frame = 0; frame <= 200; frame++)
		{
			foreach (string tag in new[] { "MenuHandler", "Control", "MainCamera" })
			{
				GameObject holder = GameObject.FindGameObjectWithTag(tag);
				foreach (MonoBehaviour script in holder == null ? new MonoBehaviour[0] : holder.GetComponentsInChildren<MonoBehaviour>())
				{
					MethodInfo method = script.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance);
					if (method == null || method.GetParameters().Length != words.Length - 1) continue;
					if (frame > 0) Engine.Frame();
					object[] args = method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType)).ToArray();
					method.Invoke(script, args);
					return true;
				}
			}
			Engine.Frame();
		}
		return false;
	}
}
