// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject).
// Written from the game's calls; the host's part (frames, scenes, input) is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int nextId = 1;
		readonly int id = nextId++;
		internal bool destroyed;
		string objName;

		public virtual string name { get { return objName ?? ""; } set { objName = value; } }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object u ? this == u : (o == null && IsNull(this)); }
		public override int GetHashCode() { return id; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Host.ScheduleDestroy(obj, Time.time + t);
		}
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Host.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.components)
				{
					if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			return found.ToArray();
		}
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Creates the object through its constructor only; Unity's ScriptableObject.CreateInstance
		/// also calls the new instance's Awake and OnEnable, which this call does not.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true;
		internal bool keep;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			all.Add(this);
			components.Add(new Transform());
			components[0].gameObject = this;
			foreach (Type t in types) AddComponent(t);
		}
		internal GameObject(string name, Transform t)
		{
			this.name = name;
			all.Add(this);
			components.Add(t);
			t.gameObject = this;
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return selfActive; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) if (!t.gameObject.selfActive) return false;
				return !destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			bool before = activeInHierarchy;
			selfActive = value;
			if (before != activeInHierarchy) Host.ActivityChanged(this, !before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(type)) MakeRect();
			if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Host.Added(c);
			return c;
		}
		/// <summary>UI objects carry a RectTransform in place of the Transform, as Unity gives them.</summary>
		void MakeRect()
		{
			Transform old = transform;
			if (old is RectTransform) return;
			var rt = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
			rt.gameObject = this;
			rt.parentTransform = old.parentTransform;
			if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
			foreach (Transform c in old.children) { c.parentTransform = rt; rt.children.Add(c); }
			components[0] = rt;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options); }

		public static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			string[] parts = path.Split('/');
			foreach (GameObject go in all.ToArray())
			{
				if (go.destroyed || go.name != parts[parts.Length - 1]) continue;
				if (parts.Length == 1) { if (go.activeInHierarchy) return go; continue; }
				Transform t = go.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.parent;
					ok = t != null && t.name == parts[i];
				}
				// A path is looked up from its first object, which must be active; the rest may be inactive.
				if (ok && t.gameObject.activeInHierarchy && (!name.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// Any string is compared as it stands, so a tag that is not defined gives an empty array
		/// here, and null from FindGameObjectWithTag; Unity throws a UnityException for a tag that
		/// is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return all.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.tag == t; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			return transform.Walk(false).Select(t => t.gameObject.GetComponent(type)).FirstOrDefault(c => c != null);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return transform.Walk(includeInactive).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
		}
		public T GetComponentInParent<T>()
		{
			// Climbs every parent whether its object is active or not; Unity's
			// GetComponentInParent, without includeInactive, returns components only from active
			// objects.
			for (Transform t = transform; t != null; t = t.parentTransform)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				Host.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledCalled;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value != null);
			if (m == null) m = Messages.Find(GetType(), methodName, false);
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return Host.StartCoroutine(this, routine);
		}

		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1f); }
	}

	/// <summary>Calls a script's message methods by name, as Unity does (public or not, with no argument or one).</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, bool withArgument)
		{
			var key = (type, name, withArgument);
			if (cache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && !m.IsGenericMethod && m.GetParameters().Length == (withArgument ? 1 : 0));
			}
			cache[key] = found;
			return found;
		}

		/// <summary>Calls the method on the component; returns what it returned (an IEnumerator starts as a coroutine).</summary>
		internal static bool Call(Component c, string name, object value, bool withArgument)
		{
			MethodInfo m = Find(c.GetType(), name, withArgument);
			if (m == null && !withArgument) return false;
			if (m == null) m = Find(c.GetType(), name, false);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 1 ? new[] { Convert(value, m.GetParameters()[0].ParameterType) } : null;
			object result;
			try { result = m.Invoke(c, args); }
			catch (TargetInvocationException e)
			{
				// As in Unity, an exception in a script's message is logged and the player goes on.
				Host.Exceptions.Add(e.InnerException);
				Debug.LogException(e.InnerException);
				return true;
			}
			if (result is IEnumerator routine && c is MonoBehaviour mb) Host.StartCoroutine(mb, routine);
			return true;
		}

		static object Convert(object value, Type to)
		{
			if (value == null || to.IsInstanceOfType(value)) return value;
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(to)) return System.Convert.ChangeType(value, to);
			return value;
		}

		internal static void Send(GameObject go, string name, object value, bool withArgument, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.destroyed && Call(mb, name, value, withArgument)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class PropertyAttribute : Attribute { }
	/// <summary>
	/// The min and max passed in are dropped in this stub; Unity's RangeAttribute keeps them in its
	/// public min and max fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}
}
