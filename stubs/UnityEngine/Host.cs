// Stand-in for the Unity engine, not the engine.
// Host: the host's part of the stand-in (not Unity's API): frames, reset, building filled objects, the text screen.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		// One frame: Time advances, Start (once, before the first Update), bodies move by their velocity, Update,
		// coroutines, delayed Destroy.
		public static void Frame(float deltaTime = 0.1f)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			List<MonoBehaviour> toStart;
			while ((toStart = Behaviours().OfType<MonoBehaviour>().Where(m => m.awoken && !m.started && m.isActiveAndEnabled).ToList()).Count > 0)
				foreach (var m in toStart)
					if (!m.started && m.isActiveAndEnabled)
					{
						m.started = true;
						if (Send(m, "Start") is IEnumerator e) m.StartCoroutine(e);
					}
			// Bodies only move by velocity times deltaTime in this stub, with no gravity, drag or
			// collisions; Unity's physics step applies gravity by default and resolves contacts.
			foreach (var r in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
				r.transform.position += r.velocity * deltaTime;
			var all = Behaviours();
			foreach (var b in all)
				if (b.isActiveAndEnabled && !b.destroyed)
				{
					if (b is MonoBehaviour m) { if (m.started) Send(m, "Update"); }
					else b.EngineUpdate();
				}
			foreach (var c in coroutines.ToList()) if (coroutines.Contains(c) && c.frame != Time.frameCount) Step(c);
			foreach (var p in pendingDestroys.ToList())
				if (p.due <= Time.time)
				{
					pendingDestroys.Remove(p);
					Destroy(p.obj);
				}
		}

		public static void Frames(int count, float deltaTime = 0.1f)
		{
			for (int i = 0; i < count; i++) Frame(deltaTime);
		}

		// Destroys every object; resets Time, PlayerPrefs, Random, Resources, the EventSystem.
		public static void Reset()
		{
			foreach (var g in objects.Where(g => g.transform.parent == null).ToList())
			{
				try { Destroy(g); }
				catch (Exception e) { Debug.LogException(e); MarkDestroyed(g); }
			}
			objects.Clear();
			pendingDestroys.Clear();
			coroutines.Clear();
			Time.time = 0;
			Time.deltaTime = 0.1f;
			Time.frameCount = 0;
			PlayerPrefs.DeleteAll();
			Random.InitState(0);
			Resources.cache.Clear();
			EventSystems.EventSystem.current = null;
		}

		// A new active GameObject with T whose null serialized Component/GameObject fields hold fresh child objects.
		public static T Create<T>(string name = null) where T : Component
		{
			var go = new GameObject(name ?? typeof(T).Name);
			go.SetActive(false);
			var c = go.AddComponent<T>();
			Fill(c);
			go.SetActive(true);
			return c;
		}

		// The same as Create, but as a prefab asset: outside the scene, no messages; Instantiate gives scene copies.
		public static T Prefab<T>(string name = null) where T : Component
		{
			var go = new GameObject(name ?? typeof(T).Name, false) { asset = true };
			var c = go.AddComponent<T>();
			Fill(c);
			return c;
		}

		public static void Fill(Component c)
		{
			c.Prefab();
			Fill(c, 0);
		}

		static void Fill(Component c, int depth)
		{
			foreach (var f in SerializedFields(c.GetType()))
			{
				if (f.DeclaringType.Assembly == typeof(Host).Assembly || !Object.IsNull(f.GetValue(c) as Object)) continue;
				var t = f.FieldType;
				bool isGo = t == typeof(GameObject);
				if (!isGo && (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.ContainsGenericParameters
					|| t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))) continue;
				var child = new GameObject(f.Name);
				child.SetActive(false);
				child.transform.SetParent(c.transform, false);
				if (isGo) f.SetValue(c, child);
				else
				{
					var n = child.AddComponent(t);
					n.Prefab();
					if (depth < 1) Fill(n, depth + 1);
					f.SetValue(c, n);
				}
				child.SetActive(true);
			}
		}

		// The text screen: one line per object under a root (or the root itself) with active Texts: "Root/Child: text | text".
		public static string ScreenText()
		{
			var sb = new StringBuilder();
			foreach (var root in objects.Where(g => g.transform.parent == null && g.activeInHierarchy))
			{
				Line(sb, root.name, root.GetComponents<UI.Text>());
				foreach (Transform child in root.transform) Line(sb, root.name + "/" + child.name, child.GetComponentsInChildren<UI.Text>());
			}
			return sb.ToString();
		}
		static void Line(StringBuilder sb, string name, UI.Text[] texts)
		{
			var shown = texts.Where(x => x.enabled && !string.IsNullOrEmpty(x.text)).Select(x => x.text.Replace("\n", " ")).ToList();
			if (shown.Count > 0) sb.Append(name).Append(": ").AppendLine(string.Join(" | ", shown));
		}

		// ---- messages and activation ----

		internal static IEnumerable<Behaviour> Behaviours() =>
			objects.Where(g => g.transform.parent == null).SelectMany(g => g.GetComponentsInChildren<Behaviour>()).ToList();

		internal static object Send(MonoBehaviour m, string message)
		{
			var key = (m.GetType(), message);
			if (!messages.TryGetValue(key, out var mi))
			{
				for (var t = m.GetType(); mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
					mi = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[key] = mi;
			}
			// DoNotWrapExceptions lets an exception thrown by Awake, Start, Update or another
			// message leave Frame and stop the rest of that frame, while Unity logs such an
			// exception and goes on calling the other scripts.
			return mi?.Invoke(m, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		internal static void Awaken(MonoBehaviour m)
		{
			if (!m.awoken)
			{
				m.awoken = true;
				Send(m, "Awake");
			}
			if (m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Enable(m);
		}
		internal static void Enable(MonoBehaviour m)
		{
			if (!m.awoken) { Awaken(m); return; }
			if (m.onEnabled) return;
			m.onEnabled = true;
			Send(m, "OnEnable");
		}
		internal static void Disable(MonoBehaviour m)
		{
			if (!m.onEnabled) return;
			m.onEnabled = false;
			Send(m, "OnDisable");
		}

		internal static void ActivationChanged(GameObject g, bool was)
		{
			var now = g.activeInHierarchy;
			if (!was && now) Activate(g);
			else if (was && !now) Deactivate(g);
		}
		static void Activate(GameObject g)
		{
			foreach (var m in g.components.OfType<MonoBehaviour>().ToList())
				if (g.activeInHierarchy && !m.destroyed) Awaken(m);
			foreach (var c in g.transform.children.ToList())
				if (c.go.activeSelf && g.activeInHierarchy) Activate(c.go);
		}
		static void Deactivate(GameObject g)
		{
			foreach (var m in g.components.OfType<MonoBehaviour>().ToList())
			{
				Disable(m);
				coroutines.RemoveAll(c => c.owner == m);
			}
			foreach (var c in g.transform.children.ToList()) if (c.go.activeSelf) Deactivate(c.go);
		}

		internal static void Destroy(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if (obj is GameObject g)
			{
				if (g.activeInHierarchy) Deactivate(g);
				DestroyTree(g);
				g.transform.Detach();
			}
			else if (obj is Transform) Debug.LogError("Destroying the Transform component is not permitted.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour m) Disable(m);
				Destroyed(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}
		static void DestroyTree(GameObject g)
		{
			g.destroyed = true;
			foreach (var c in g.components) Destroyed(c);
			foreach (var c in g.transform.children.ToList()) DestroyTree(c.go);
			objects.Remove(g);
		}
		static void Destroyed(Component c)
		{
			if (c is MonoBehaviour m) { coroutines.RemoveAll(x => x.owner == m); if (m.awoken) Send(m, "OnDestroy"); }
			c.destroyed = true;
		}
		static void MarkDestroyed(GameObject g)
		{
			g.destroyed = true;
			foreach (var c in g.components) c.destroyed = true;
			foreach (var c in g.transform.children) MarkDestroyed(c.go);
		}
		internal static void DestroyLater(Object obj, float t) => pendingDestroys.Add((obj, Time.time + t));

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.frame = Time.frameCount;
			while (c.stack.Count > 0)
			{
				var e = c.stack.Peek();
				if (!e.MoveNext()) { c.stack.Pop(); continue; }
				if (e.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
				// Any yielded value other than a nested IEnumerator waits exactly one frame here,
				// so a WaitForSeconds or similar instruction resumes on the next Frame, while
				// Unity honours the instruction's delay.
				return;
			}
			coroutines.Remove(c);
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (original is GameObject || original is Component)
			{
				var src = original is Component oc ? oc.gameObject : (GameObject)original;
				var map = new Dictionary<object, object>();
				var root = CloneTree(src, map);
				root.name = src.name + "(Clone)";
				foreach (var pair in map) if (pair.Key is Component from) CopyFields(from, pair.Value, map);
				if (parent != null) root.transform.Attach(parent);
				if (parent == null || worldPositionStays)
				{
					root.transform.position = src.transform.position;
					root.transform.rotation = src.transform.rotation;
				}
				if (root.activeInHierarchy) Activate(root);
				return (Object)map[original];
			}
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<object, object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name, true) { tag = src.tag };
			if (!src.activeSelf) g.SetActive(false);
			map[src] = g;
			map[src.transform] = g.transform;
			foreach (var c in src.components.Skip(1))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (var child in src.transform.children) CloneTree(child.go, map).transform.Attach(g.transform);
			return g;
		}

		static IEnumerable<FieldInfo> AllFields(Type t)
		{
			for (; t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}
		static bool Serialized(FieldInfo f) => (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly
			&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.DeclaringType.Assembly == typeof(Host).Assembly);
		static IEnumerable<FieldInfo> SerializedFields(Type t) => AllFields(t).Where(Serialized);

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case Events.UnityEvent e: return Activator.CreateInstance(e.GetType());
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
					return na;
				case IList l when v.GetType().IsGenericType:
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (var x in l) nl.Add(CopyValue(x, map, depth));
					return nl;
			}
			var t = v.GetType();
			if (t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && t != typeof(string) && depth < 8 && t.GetConstructor(Type.EmptyTypes) != null && t.Assembly != typeof(object).Assembly)
			{
				var n = Activator.CreateInstance(t);
				foreach (var f in SerializedFields(t)) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}
	}
}
