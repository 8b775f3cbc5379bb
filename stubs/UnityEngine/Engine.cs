// Stand-in for the Unity engine, not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
		internal int frame = -1;
	}

	public static class Time
	{
		/// <summary>
		/// Starts at a fixed 0.1 seconds and changes only through internal setters, whereas Unity
		/// sets it from each real frame's duration.
		/// </summary>
		public static float deltaTime { get; internal set; } = 0.1f;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1080 by 1920 portrait screen, unlike Unity, which reports the device's current
		/// resolution.
		/// </summary>
		public static int width { get; } = 1080;
		public static int height { get; } = 1920;
		// Full screen here (stand-in).
		public static Rect safeArea => new Rect(0, 0, width, height);
	}

	public static class Random
	{
		static System.Random rng = new System.Random(0);
		public static void InitState(int seed) => rng = new System.Random(seed);
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
	}

	public static class Debug
	{
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static void SetInt(string key, int value) => values[key] = value;
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteAll() => values.Clear();
		/// <summary>
		/// Writes nothing: the values live only in memory for the process, whereas Unity's Save
		/// stores PlayerPrefs on the device.
		/// </summary>
		public static void Save() { }
	}

	public static class Resources
	{
		internal static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();
		// Blank asset of type T named by the path (no art here); the same one for the same path.
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type type)
		{
			// Any path yields an asset here, unlike Unity's Load, which returns null when no asset
			// is at that path.
			if (!cache.TryGetValue((type, path), out var o))
			{
				if (type == typeof(GameObject)) o = new GameObject(path, false) { asset = true };
				else o = (Object)Activator.CreateInstance(type, true);
				o.name = path;
				cache[(type, path)] = o;
			}
			return o;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	// ---- engine components and assets ----

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f;
		public int cullingMask = -1;
		public float aspect => (float)Screen.width / Screen.height;
		public static Camera main
		{
			get
			{
				foreach (var b in Host.Behaviours())
					if (b is Camera c && c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			float nx = p.x / Screen.width * 2 - 1, ny = p.y / Screen.height * 2 - 1;
			var tan = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			var local = new Vector3(nx * tan * aspect, ny * tan, 1);
			var dir = transform.rotation * local;
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}
	}

	public struct LayerMask
	{
		// The layers as the project's layer settings name them: the engine's built-in ones, then the project's own from 8.
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "ignoreDuringVisit", "ignoreDuringVisitAndIntro" };

		public static int GetMask(params string[] layerNames)
		{
			var mask = 0;
			foreach (var name in layerNames)
			{
				var layer = Array.IndexOf(layers, name);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Mesh : Object { }
	public class Material : Object { }
	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class AnimationClip : Object { public float length; }
	// The clips as the scene gives them (settable here).
	public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips = new AnimationClip[0]; }

	public class MeshFilter : Component { public Mesh mesh; }

	public class ParticleSystem : Component
	{
		// Stand-in: how often Play was called.
		[NonSerialized] public int playCount;
		public float time;
		public Color startColor = Color.white;
		public void Play() => playCount++;
	}

	public class AudioSource : Behaviour
	{
		// Stand-in: every clip played, in order.
		[NonSerialized] public List<AudioClip> played = new List<AudioClip>();
		public float volume = 1, pitch = 1;
		public void PlayOneShot(AudioClip c) => played.Add(c);
		/// <summary>
		/// The volume scale is ignored, though Unity scales the shot's volume by it.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) => played.Add(c);
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
	}

	public struct AnimatorStateInfo { }

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		// Stand-in: the parameters set, by hash (a trigger is true until reset).
		[NonSerialized] public readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		public RuntimeAnimatorController runtimeAnimatorController;

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (var ch in name) h = (h ^ ch) * 16777619;
				return h;
			}
		}

		T Get<T>(int id) => parameters.TryGetValue(id, out var v) && v is T t ? t : default;
		public void SetBool(int id, bool value) => parameters[id] = value;
		public bool GetBool(int id) => Get<bool>(id);
		public bool GetBool(string name) => GetBool(StringToHash(name));
		public void SetFloat(int id, float value) => parameters[id] = value;
		public float GetFloat(int id) => Get<float>(id);
		public float GetFloat(string name) => GetFloat(StringToHash(name));
		public void SetTrigger(int id) => parameters[id] = true;
	}
}
