// Stand-in for the engine's UI widgets (UnityEngine.UI), not the engine: plain state, drawn nowhere.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Toggle : Behaviour
	{
		public bool isOn = true;
	}

	public class Slider : Behaviour
	{
		public float value;
	}
}
