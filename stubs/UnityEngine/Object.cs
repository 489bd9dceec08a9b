// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour): no engine runs here, only the hierarchy and messages the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string mName;

		public virtual string name { get { return mName; } set { mName = value; } }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		public override bool Equals(object other) { return ReferenceEquals(this, other); }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Engine.destroyQueue.Add(obj); }

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null)
				return;
			var go = obj as GameObject;
			if (go == null)
			{
				var c = (Component)obj;
				// Destroying a Transform here takes its whole GameObject. Unity refuses to destroy
				// a Transform and logs an error.
				if (c is Transform)
					go = c.gameObject;
				else
				{
					// No OnDestroy is sent here, unlike Unity: the script is only dropped from the
					// list and marked destroyed.
					c.gameObject.components.Remove(c);
					c.destroyed = true;
					return;
				}
			}
			go.transform.parent = null;
			go.DestroyTree();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? ((Component)target).gameObject;
			go.Root().kept = true;
		}

		// Copies the whole tree with its components and field values; references inside the tree
		// point at the copies.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = src.CopyTree(map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			foreach (var pair in map)
			{
				if (pair.Key is Transform || pair.Key is GameObject)
					continue;
				for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
				{
					if (t == typeof(MonoBehaviour))
						continue;
					// Every instance field is copied here, private ones without SerializeField
					// too. Unity copies only serialized fields.
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(pair.Key);
						Object mapped;
						if (v is Object && map.TryGetValue((Object)v, out mapped))
							v = mapped;
						f.SetValue(pair.Value, v);
					}
				}
			}
			// Awake runs on every copied script, even on inactive objects. Unity waits until such
			// an object is activated.
			foreach (var c in map.Values.OfType<MonoBehaviour>())
				c.Awaken();
			return original is GameObject ? copy : map[original];
		}

		public static Object FindObjectOfType(Type type)
		{
			return Engine.SceneObjects().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool prefab;
		internal bool kept;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		internal GameObject Root()
		{
			Transform t = transform;
			while (t.parent != null)
				t = t.parent;
			return t.gameObject;
		}

		internal bool InScene { get { return !destroyed && !Root().prefab; } }

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only the flag changes. Unity would send OnEnable or OnDisable, and Awake on first
		/// activation.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type) == null)
					AddComponent(r.m_Type);
			var c = Attach((Component)Activator.CreateInstance(type));
			// Awake runs even when the object is inactive. Unity defers it until activation.
			if (InScene && c is MonoBehaviour)
				((MonoBehaviour)c).Awaken();
			return c;
		}

		internal Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				yield break;
			yield return this;
			foreach (Transform child in transform.children.ToList())
				foreach (GameObject g in child.gameObject.Tree(includeInactive))
					yield return g;
		}

		public T GetComponentInChildren<T>() { return Tree(false).SelectMany(g => g.components).OfType<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Tree(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		// Calls the method, public or private, on every script of this object.
		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			foreach (var b in components.OfType<MonoBehaviour>().ToList())
				received |= Engine.Invoke(b, methodName, value);
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) { return Engine.FindAll(name).FirstOrDefault(); }

		internal GameObject CopyTree(Dictionary<Object, Object> map)
		{
			var copy = new GameObject(name);
			copy.activeSelf = activeSelf;
			map[this] = copy;
			map[transform] = copy.transform;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component c in components.Skip(1))
				map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
			foreach (Transform child in transform.children)
				child.gameObject.CopyTree(map).transform.parent = copy.transform;
			return copy;
		}

		internal void DestroyTree()
		{
			foreach (Transform child in transform.children.ToList())
				child.gameObject.DestroyTree();
			foreach (Component c in components)
				c.destroyed = true;
			destroyed = true;
			Engine.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Transform : Component
	{
		Transform mParent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return mParent; }
			// Here localPosition is kept, so the world position shifts with the new parent. Unity
			// keeps the world position by default.
			set
			{
				if (mParent != null)
					mParent.children.Remove(this);
				mParent = value;
				if (value != null)
					value.children.Add(this);
			}
		}

		// Rotation and scale of the parents are left out: a plain sum of the local positions.
		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		// A name or a "Child/Grandchild" path, inactive children included.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: changing it sends no OnEnable or OnDisable, unlike Unity's property.
		/// </summary>
		public bool enabled = true;
	}

	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		internal void Awaken()
		{
			if (awoken)
				return;
			awoken = true;
			Engine.Invoke(this, "Awake", null);
		}

		// Runs to its first yield at once, then one step a frame.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { routine = routine, owner = this };
			if (routine.MoveNext())
				Engine.coroutines.Add(c);
			return c;
		}

		public Camera camera { get { return GetComponent<Camera>(); } }
	}
}
