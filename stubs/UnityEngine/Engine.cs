// Stand-in for the Unity engine's player loop and its static services (Time, Input, Screen,
// QualitySettings, Application, Debug, coroutine waits). Engine is the stand-in's own entry point
// for the host: it loads the scene the host builds, sends the messages by name and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public int frame;
			public float time;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static bool loaded;
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static Action buildScene;
		static bool loadRequested;
		static int frameCount;

		/// What the HUD drew in the last frame.
		public static readonly List<string> Drawn = new List<string>();
		/// Every line the stand-in printed: sounds and Debug.Log.
		public static readonly List<string> Output = new List<string>();
		public static bool QuitRequested;

		/// Marks a root object as a prefab: it and its children are not live.
		public static void MakePrefab(GameObject root) { root.isPrefab = true; }

		/// Loads the scene that build creates, as the engine does at launch and on Application.LoadLevel.
		public static void Load(Action build)
		{
			buildScene = build;
			foreach (GameObject go in objects)
				go.MarkDestroyed();
			objects.Clear();
			routines.Clear();
			Physics.touching.Clear();
			loaded = false;
			Drawn.Clear();
			build();
			loaded = true;
			foreach (MonoBehaviour mb in Behaviours(false))
				Awake(mb);
		}

		public static void Frame()
		{
			frameCount++;
			Time.time += Time.deltaTime;
			objects.RemoveAll(go => go.destroyed);
			foreach (MonoBehaviour mb in Behaviours(true))
			{
				if (!mb.started && mb.IsAlive)
				{
					mb.started = true;
					Send(mb, "Start", null);
				}
			}
			Physics.Step();
			foreach (MonoBehaviour mb in Behaviours(true))
				Send(mb, "Update", null);
			foreach (Routine r in new List<Routine>(routines))
			{
				if (!r.owner)
					routines.Remove(r);
				else if (frameCount >= r.frame && Time.time + 1e-4f >= r.time)
				{
					routines.Remove(r);
					Resume(r);
				}
			}
			Drawn.Clear();
			foreach (MonoBehaviour mb in Behaviours(true))
				Send(mb, "OnGUI", null);
			Input.EndFrame();
			if (loadRequested)
			{
				loadRequested = false;
				Load(buildScene);
			}
		}

		internal static void RequestLoad() { loadRequested = true; }

		internal static List<MonoBehaviour> Behaviours(bool enabledOnly)
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
			{
				if (!go.IsLive || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour mb && (mb.enabled || !enabledOnly))
						list.Add(mb);
				}
			}
			return list;
		}

		internal static IEnumerable<Collider> Colliders()
		{
			foreach (GameObject go in objects)
			{
				if (!go.IsLive || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
				{
					if (c is Collider col && col.enabled)
						yield return col;
				}
			}
		}

		/// Awake for the live behaviours of a new object and its children, once the scene is loaded.
		internal static void Awaken(GameObject go)
		{
			if (!loaded || !go.IsLive)
				return;
			foreach (Component c in new List<Component>(go.components))
			{
				if (c is MonoBehaviour mb)
					Awake(mb);
			}
			foreach (Transform child in go.transform.children)
				Awaken(child.gameObject);
		}

		internal static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken || !mb.gameObject.activeInHierarchy)
				return;
			mb.awoken = true;
			Send(mb, "Awake", null);
		}

		internal static void Send(GameObject go, string message, object arg)
		{
			foreach (Component c in new List<Component>(go.components))
			{
				if (c is MonoBehaviour mb)
					Send(mb, message, arg);
			}
		}

		static void Send(MonoBehaviour mb, string message, object arg)
		{
			if (!mb.IsAlive)
				return;
			Type type = mb.GetType();
			if (!methods.TryGetValue((type, message), out MethodInfo method))
			{
				method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[(type, message)] = method;
			}
			try
			{
				method?.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				// As in the engine, a script's exception is logged and the frame goes on.
				Print(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + type.Name + "." + message);
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
		{
			Resume(new Routine { owner = owner, steps = steps });
		}

		static void Resume(Routine r)
		{
			if (!r.steps.MoveNext())
				return;
			r.frame = frameCount + 1;
			r.time = r.steps.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
			routines.Add(r);
		}

		internal static void Print(string line)
		{
			Output.Add(line);
			Console.WriteLine(line);
		}
	}

	public static class Time
	{
		public static readonly float deltaTime = 1f / 60f;
		public static float time;
	}

	public enum KeyCode
	{
		Escape = 27,
	}

	/// Input of the current frame, set by the host; key and button presses last one frame.
	public static class Input
	{
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static readonly HashSet<string> buttonsDown = new HashSet<string>();
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool anyKeyDown;

		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }

		public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		internal static void EndFrame()
		{
			buttonsDown.Clear();
			keysDown.Clear();
			anyKeyDown = false;
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static bool lockCursor;
	}

	public static class QualitySettings
	{
		static int level = 3;

		public static int GetQualityLevel() { return level; }

		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	public static class Application
	{
		public static void LoadLevel(int index) { Engine.RequestLoad(); }

		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print(message.ToString()); }
	}

	public class WaitForEndOfFrame
	{
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
