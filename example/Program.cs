using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: registers the scenes, loads the intro and runs frames, following input lines (a key
/// name, click, wait N, a public method of the menu, Control or camera with its argument, toggle
/// music, toggle sfx, slider N, android, swipe DX DY or tap). With no input lines it skips the
/// intro, opens level select, loads level 1, fires right and runs until Level2 loads.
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
		else if (words[0] == "android") Application.platform = RuntimePlatform.Android;
		else if (words[0] == "tap" && words.Length == 1) Swipe(Vector2.zero);
		else if (words[0] == "swipe" && words.Length == 3) Swipe(new Vector2(float.Parse(words[1]), float.Parse(words[2])));
		else if (!(words[0] == "toggle" || words[0] == "slider" ? Widget(words) : CallMethod(words))) Console.WriteLine("Unknown input: " + line);
		Engine.Frame();
	}

	/// <summary>A touch begins, and on the next frame ends this far away.</summary>
	static void Swipe(Vector2 move)
	{
		Input.SetTouches(new Touch(TouchPhase.Began, Vector2.zero));
		Engine.Frame();
		Input.SetTouches(new Touch(TouchPhase.Ended, move));
	}

	/// <summary>
	/// Flips a toggle of the menu or sets its slider, then calls its change method, as the widget's
	/// event would.
	/// </summary>
	static bool Widget(string[] words)
	{
		GameObject holder = GameObject.FindGameObjectWithTag("MenuHandler");
		MenuHandler menu = holder == null ? null : holder.GetComponent<MenuHandler>();
		if (menu == null || words.Length != 2) return false;
		if (words[0] == "slider")
		{
			menu.slider.GetComponent<Slider>().value = float.Parse(words[1]);
			return CallMethod(new[] { "ValueChanged", words[1] });
		}
		if (words[1] != "music" && words[1] != "sfx") return false;
		Toggle toggle = words[1] == "music" ? menu.musicCheckbox : menu.sfxCheckbox;
		toggle.isOn = !toggle.isOn;
		return CallMethod(new[] { words[1] == "music" ? "MusicChange" : "SFXChange" });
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
					try
					{
						method.Invoke(script, args);
					}
					catch (TargetInvocationException e)
					{
						// As the engine does: the script's exception is printed and the run goes on.
						Console.Error.WriteLine(e.InnerException);
					}
					return true;
				}
			}
			Engine.Frame();
		}
		return false;
	}
}
