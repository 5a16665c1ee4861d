// Stand-in for the engine's built-in components (physics boxes, renderers, sprites, sound,
// camera), not the engine: it renders nothing and plays no sound, it only records what was asked.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute
	{
	}

	public class Collider2D : Behaviour
	{
		internal virtual Vector2 Size { get { return new Vector2(1, 1); } }

		/// <summary>The box's lower-left and upper-right corners.</summary>
		void Corners(out Vector2 min, out Vector2 max)
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			float halfWidth = Size.x * Math.Abs(s.x) / 2, halfHeight = Size.y * Math.Abs(s.y) / 2;
			min = new Vector2(p.x - halfWidth, p.y - halfHeight);
			max = new Vector2(p.x + halfWidth, p.y + halfHeight);
		}

		/// <summary>True when this box and the area from min to max overlap; touching is not enough.</summary>
		internal bool Overlaps(Vector2 min, Vector2 max)
		{
			Vector2 low, high;
			Corners(out low, out high);
			return low.x < max.x && high.x > min.x && low.y < max.y && high.y > min.y;
		}

		internal bool Overlaps(Collider2D other)
		{
			Vector2 min, max;
			other.Corners(out min, out max);
			return Overlaps(min, max);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal override Vector2 Size { get { return size; } }
	}

	public static class Physics2D
	{
		internal static IEnumerable<Collider2D> Active(int layerMask)
		{
			return Engine.objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
				.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled);
		}

		/// <summary>The corners may come in any order.</summary>
		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask)
		{
			Vector2 min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
			Vector2 max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
			return Active(layerMask).Where(c => c.Overlaps(min, max)).ToArray();
		}

		public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
		{
			return OverlapAreaAll(pointA, pointB, layerMask).FirstOrDefault();
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			return Active(layerMask).FirstOrDefault(c => c.Overlaps(point, point));
		}
	}

	public class Texture : Object
	{
		public int width, height;

		public Texture(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Sprite : Object
	{
		public Rect rect;

		/// <summary>The stand-in's own: a blank sprite of the given size in pixels.</summary>
		public Sprite(string name, float width = 16, float height = 16)
		{
			this.name = name;
			rect = new Rect(0, 0, width, height);
		}
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;

		/// <summary>Centred on the object, 100 pixels to a unit.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float width = sprite == null ? 0 : sprite.rect.width / 100f, height = sprite == null ? 0 : sprite.rect.height / 100f;
				return new Bounds(transform.position, new Vector3(width * Math.Abs(s.x), height * Math.Abs(s.y), 0));
			}
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;

		/// <summary>The stand-in's own: every clip played, in order.</summary>
		public readonly List<AudioClip> played = new List<AudioClip>();

		public void PlayOneShot(AudioClip clip)
		{
			if (isActiveAndEnabled) played.Add(clip);
		}

		public void Play()
		{
			if (isActiveAndEnabled) isPlaying = true;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect = 16f / 9f;

		public static Camera main
		{
			get
			{
				GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
				return g == null ? null : g.GetComponent<Camera>();
			}
		}
	}
}
