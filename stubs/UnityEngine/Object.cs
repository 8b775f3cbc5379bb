// Stand-in for the Unity engine, not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string _name;
		[NonSerialized] internal bool destroyed;
		static int nextId;
		[NonSerialized] readonly int id = ++nextId;

		public virtual string name { get => _name; set => _name = value; }
		public override string ToString() => $"{name} ({GetType().Name})";
		public override bool Equals(object o) => ReferenceEquals(this, o) || o == null && destroyed;
		public override int GetHashCode() => id;

		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		/// <summary>
		/// Destroy acts at once in this stub, so the object compares equal to null and GetComponent
		/// stops finding it straight away; Unity delays the destruction until the end of the
		/// current frame.
		/// </summary>
		public static void Destroy(Object obj) => Host.Destroy(obj);
		public static void Destroy(Object obj, float t) => Host.DestroyLater(obj, t);

		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Host.Clone(original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Host.Clone(original, parent, worldPositionStays);
	}

	public class ScriptableObject : Object { }

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string t) => go.CompareTag(t);
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		// Editor-time defaults (Unity's Reset) of engine components; a prefab's usual parts when filled by the host.
		internal virtual void Reset() { }
		internal virtual void Prefab() { }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				EnabledChanged();
				if (this is MonoBehaviour m && go != null && go.activeInHierarchy)
				{
					if (value) Host.Enable(m); else Host.Disable(m);
				}
			}
		}
		public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;
		internal virtual void EngineUpdate() { }
		internal virtual void EnabledChanged() { }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, onEnabled, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] bool _activeSelf = true;
		[NonSerialized] internal bool asset;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool register)
		{
			this.name = name;
			// Every GameObject starts with a RectTransform here, while Unity gives a plain
			// Transform to objects that are not part of a UI.
			components.Add(new RectTransform { go = this });
			if (register) Host.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => _activeSelf && !destroyed && !asset && (transform.parent == null || transform.parent.go.activeInHierarchy);
		public bool CompareTag(string t) => tag == t;

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			var was = activeInHierarchy;
			_activeSelf = value;
			Host.ActivationChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			if (typeof(Transform).IsAssignableFrom(t)) return transform;
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			components.Add(c);
			c.Reset();
			if (c is MonoBehaviour m && activeInHierarchy) Host.Awaken(m);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T t && !c.destroyed) return t;
			return default;
		}
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			list.AddRange(g.GetComponents<T>());
			foreach (var child in g.transform.children) Collect(child.go, list, includeInactive);
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
				if (t.go.activeInHierarchy && t.go.GetComponent<T>() is T c) return c;
			return default;
		}
	}
}
