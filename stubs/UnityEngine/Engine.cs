// Stand-in for the Unity engine's player loop, for the program's start and the tests to drive:
// scenes registered by name, frames (Start, Update, coroutines, LateUpdate, OnGUI, destroys),
// keys and GUI buttons pressed, and the log.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly Dictionary<KeyCode, int> keysHeld = new Dictionary<KeyCode, int>();
		static string guiPressed;
		internal static string guiPressedNow;
		internal static List<string> gui = new List<string>();

		public static readonly List<string> Log = new List<string>();
		public static List<string> GuiTexts = new List<string>();
		public static bool Quitting;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Destroys every object not kept by DontDestroyOnLoad and builds the scene.
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.kept).ToList())
				Object.DestroyImmediate(go);
			scenes[name]();
		}

		// A new run: no objects, keys, log or network state left from the one before.
		public static void Reset()
		{
			foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList())
				Object.DestroyImmediate(go);
			destroyQueue.Clear();
			coroutines.Clear();
			pressed.Clear();
			keysHeld.Clear();
			Log.Clear();
			GuiTexts.Clear();
			guiPressed = null;
			Quitting = false;
			PhotonNetwork.Reset();
		}

		public static void MakePrefab(GameObject go) { go.prefab = true; }

		public static void Press(KeyCode key) { pressed.Add(key); }

		public static void Hold(KeyCode key, int frames) { keysHeld[key] = frames; }

		public static void PressGui(string caption) { guiPressed = caption; }

		public static bool Busy { get { return coroutines.Count > 0 || keysHeld.Count > 0; } }

		public static void Frame()
		{
			keysDown.Clear();
			keysDown.UnionWith(pressed);
			pressed.Clear();
			guiPressedNow = guiPressed;
			guiPressed = null;
			foreach (MonoBehaviour b in Scripts())
			{
				if (!b.started && Running(b))
				{
					b.started = true;
					Invoke(b, "Start", null);
				}
			}
			Call("Update");
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
				{
					coroutines.Remove(c);
					continue;
				}
				try
				{
					if (!c.routine.MoveNext())
						coroutines.Remove(c);
				}
				catch (Exception e)
				{
					coroutines.Remove(c);
					Debug.LogError(e);
				}
			}
			Call("LateUpdate");
			gui = new List<string>();
			Call("OnGUI");
			GuiTexts = gui;
			foreach (Object o in destroyQueue.ToList())
				Object.DestroyImmediate(o);
			destroyQueue.Clear();
			foreach (KeyCode k in keysHeld.Keys.ToList())
				if (--keysHeld[k] <= 0)
					keysHeld.Remove(k);
		}

		static bool Running(MonoBehaviour b) { return b.enabled && !b.destroyed && b.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> Scripts() { return SceneObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList(); }

		static void Call(string method)
		{
			foreach (MonoBehaviour b in Scripts())
				if (b.started && Running(b))
					Invoke(b, method, null);
		}

		// Sends a message to every active script, as Unity does on quit and PUN with its callbacks.
		public static void Broadcast(string method, object value)
		{
			foreach (MonoBehaviour b in Scripts())
				Invoke(b, method, value);
		}

		// A script's exception is logged and the caller goes on, as in Unity.
		internal static bool Invoke(MonoBehaviour b, string method, object value)
		{
			for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (m.Name != method || ps.Length > 1 || (ps.Length == 1 && (value == null || !ps[0].ParameterType.IsInstanceOfType(value))))
						continue;
					try
					{
						m.Invoke(b, ps.Length == 1 ? new[] { value } : null);
					}
					catch (TargetInvocationException e)
					{
						Debug.LogError(e.InnerException);
					}
					return true;
				}
			}
			return false;
		}

		// The active objects of the scene, depth first.
		public static IEnumerable<GameObject> SceneObjects()
		{
			return objects.Where(g => g.transform.parent == null && !g.prefab).ToList().SelectMany(g => g.Tree(false));
		}

		public static string PathOf(GameObject go)
		{
			return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
		}

		// Active objects named by a name or the end of a "Parent/Child" path; "/Root/Child" starts at a root.
		public static List<GameObject> FindAll(string path)
		{
			return SceneObjects().Where(g => ("/" + PathOf(g)).EndsWith((path.StartsWith("/") ? "" : "/") + path)).ToList();
		}
	}
}
