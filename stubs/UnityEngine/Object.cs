// Stand-in for the engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform). Not the engine: written from the calls in src/. Positions and scales nest under a
// parent; rotations stay local.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		internal virtual bool IsDead { get { return destroyed; } }

		public static Object Instantiate(Object original)
		{
			Transform source = Root(original).transform;
			return Instantiate(original, source.position, source.localRotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Engine.Clone(Root(original), null);
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			Engine.AwakeTree(copy);
			return original is Component ? copy.GetComponent(original.GetType()) : copy;
		}

		static GameObject Root(Object original)
		{
			return original is Component ? ((Component)original).gameObject : (GameObject)original;
		}

		public static void Destroy(Object obj)
		{
			// Only a GameObject is queued, so a component passed here stays in place, whereas the
			// engine's Destroy removes that component from its object.
			if (obj is GameObject) Engine.destroyQueue.Add((GameObject)obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			Root(target).kept = true;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.IsDead;
			bool bNull = ReferenceEquals(b, null) || b.IsDead;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !(o == null); }

		public override bool Equals(object other) { return other is Object && this == (Object)other; }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name; }

		internal Object Copy() { return (Object)MemberwiseClone(); }
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool activeSelf_ = true;
		internal bool kept;
		internal bool template;
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;

		/// <summary>
		/// The default name here is "GameObject", while the engine names an object built without a
		/// name "New Game Object".
		/// </summary>
		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return activeSelf_; } }

		public bool activeInHierarchy
		{
			get { return activeSelf_ && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf_ = value;
			if (!was && activeInHierarchy && !template && !Engine.building) Engine.AwakeTree(this);
		}

		/// <summary>The stand-in's own: how a builder puts a component on an object.</summary>
		public T AddComponent<T>() where T : Component, new()
		{
			// Nothing here runs Awake on the new component, while the engine's AddComponent awakes
			// it at once on an active object.
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		internal Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public T GetComponent<T>() where T : class
		{
			return GetComponent(typeof(T)) as T;
		}

		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject g, List<T> found) where T : class
		{
			if (!g.activeInHierarchy) return;
			found.AddRange(g.components.OfType<T>());
			foreach (Transform child in g.transform.children) Collect(child.gameObject, found);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool awoken, started;

		internal override bool IsDead { get { return destroyed || gameObject.destroyed; } }

		public Transform transform { get { return gameObject.transform; } }

		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;

		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Pending { target = this, method = methodName, due = Engine.now + time });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.Pending { target = this, method = methodName, due = Engine.now + time, repeat = repeatRate });
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(p => p.target == this && p.method == methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class Transform : Component
	{
		Transform parent_;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 localEulerAngles;

		internal void Attach(Transform parent)
		{
			parent_ = parent;
			parent.children.Add(this);
		}

		public Transform parent
		{
			get { return parent_; }
			set
			{
				Vector3 world = position;
				Vector3 scale = lossyScale;
				if (parent_ != null) parent_.children.Remove(this);
				parent_ = value;
				if (value != null) value.children.Add(this);
				position = world;
				Vector3 above = value == null ? new Vector3(1, 1, 1) : value.lossyScale;
				localScale = new Vector3(scale.x / above.x, scale.y / above.y, scale.z / above.z);
			}
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 above = parent_ == null ? new Vector3(1, 1, 1) : parent_.lossyScale;
				return new Vector3(above.x * localScale.x, above.y * localScale.y, above.z * localScale.z);
			}
		}

		public Vector3 position
		{
			get
			{
				if (parent_ == null) return localPosition;
				Vector3 p = parent_.position, s = parent_.lossyScale;
				return new Vector3(p.x + s.x * localPosition.x, p.y + s.y * localPosition.y, p.z + s.z * localPosition.z);
			}
			set
			{
				if (parent_ == null) { localPosition = value; return; }
				Vector3 p = parent_.position, s = parent_.lossyScale;
				localPosition = new Vector3((value.x - p.x) / s.x, (value.y - p.y) / s.y, (value.z - p.z) / s.z);
			}
		}

		public Quaternion localRotation
		{
			get { return Quaternion.Euler(localEulerAngles.x, localEulerAngles.y, localEulerAngles.z); }
			set { localEulerAngles = value.eulerAngles; }
		}

		public void Rotate(Vector3 eulers)
		{
			// Sums Euler angles axis by axis instead of composing the turn with the current
			// rotation as the engine does, so the two agree only in simple cases such as a turn
			// about z alone.
			Vector3 e = localEulerAngles + eulers;
			localEulerAngles = new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));
		}

		static float Wrap(float angle)
		{
			angle %= 360f;
			return angle < 0 ? angle + 360f : angle;
		}
	}
}
