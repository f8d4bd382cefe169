// Stand-in for the part of Unity's player that no script can do: the player loop (Awake, OnEnable, Start,
// FixedUpdate, Update, coroutines, Invoke, LateUpdate, end-of-frame destruction), scene loading and input feeding.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal bool done;
	}

	public static class Host
	{
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object target, float at)> toDestroy = new List<(Object, float)>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static float fixedAccumulator;

		class Invocation { public MonoBehaviour owner; public string method; public float at; public float repeat; }

		/// <summary>The scenes of the build, in build order (Application.LoadLevel by index reads it).</summary>
		public static readonly List<string> Scenes = new List<string>();
		/// <summary>What Application.OpenURL was asked to open, in order.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;
		/// <summary>Exceptions thrown by scripts' messages, logged and passed over as Unity does.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>Registers the code that builds a scene's objects when the scene is loaded (scenes are not written).</summary>
		public static void RegisterScene(string name, Action build)
		{
			sceneBuilders[name] = build;
			if (!Scenes.Contains(name)) Scenes.Add(name);
		}

		/// <summary>Destroys every object and forgets the loop's state: a fresh player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.all.ToArray()) go.destroyed = true;
			foreach (GameObject go in GameObject.all) foreach (Component c in go.components) c.destroyed = true;
			GameObject.all.Clear();
			behaviours.Clear(); coroutines.Clear(); toDestroy.Clear(); invokes.Clear(); sceneBuilders.Clear();
			pendingScene = null;
			Scenes.Clear(); OpenedUrls.Clear(); Exceptions.Clear(); QuitRequested = false; fixedAccumulator = 0;
			AsyncOperation.pending.Clear(); Physics.gravity = new Vector3(0, -9.81f, 0); Physics.Reset(); Time.Reset(); Input.Reset(); Application.Reset(); Camera.main = null;
		}

		public static void SetDataPath(string dataPath, string persistentDataPath = null)
		{
			Application.dataPath = dataPath;
			Application.persistentDataPath = persistentDataPath ?? dataPath;
		}

		/// <summary>Runs frames of the given length.</summary>
		public static void Run(int frames, float seconds = 1f / 30f)
		{
			for (int i = 0; i < frames; i++) Frame(seconds);
		}

		/// <summary>Runs one frame, in Unity's order.</summary>
		public static void Frame(float seconds = 1f / 30f)
		{
			inFrame = true;
			try { FrameSteps(seconds); }
			finally { inFrame = false; }
			if (pendingScene != null) { string name = pendingScene; pendingScene = null; LoadScene(name); }
		}

		// Application.LoadLevel called by a script during a frame loads at the end of that frame, as in Unity.
		static bool inFrame;
		static string pendingScene;
		internal static void LoadLevel(string name)
		{
			if (inFrame) pendingScene = name;
			else LoadScene(name);
		}

		static void FrameSteps(float seconds)
		{
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			// smoothDeltaTime is simply this frame's deltaTime here, while Unity's value is
			// smoothed over recent frames.
			Time.smoothDeltaTime = Time.deltaTime;
			Input.BeginFrame();
			AsyncOperation.Progress();

			foreach (MonoBehaviour b in Live()) if (!b.started && Runs(b)) { b.started = true; Messages.Call(b, "Start", null, false); }

			fixedAccumulator += Time.deltaTime;
			while (Time.fixedDeltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				foreach (MonoBehaviour b in Live()) if (b.started && Runs(b)) Messages.Call(b, "FixedUpdate", null, false);
				Physics.Step(Time.fixedDeltaTime);
				Resume(typeof(WaitForFixedUpdate));
			}

			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Live()) if (b.started && Runs(b)) Messages.Call(b, "Update", null, false);
			RunInvokes();
			Resume(null);
			Animation.Advance(Time.deltaTime);
			foreach (MonoBehaviour b in Live()) if (b.started && Runs(b)) Messages.Call(b, "LateUpdate", null, false);
			Resume(typeof(WaitForEndOfFrame));
			DestroyDue();
		}

		static MonoBehaviour[] Live() { return behaviours.Where(b => !b.destroyed).ToArray(); }
		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour b)
			{
				behaviours.Add(b);
				if (b.gameObject.activeInHierarchy) Wake(b);
			}
			else if (c is Behaviour) Messages.Call(c, "Awake", null, false);
		}

		/// <summary>An Animation set to play automatically plays its clip when its object becomes active.</summary>
		static void AutoPlay(GameObject go)
		{
			foreach (Component c in go.components)
				if (c is Animation a && a.playAutomatically && a.clip != null && a.enabled) a.Play();
		}

		static void Wake(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Messages.Call(b, "Awake", null, false);
			}
			if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && !b.enabledCalled)
			{
				b.enabledCalled = true;
				Messages.Call(b, "OnEnable", null, false);
			}
		}

		static void Disable(MonoBehaviour b)
		{
			if (!b.enabledCalled) return;
			b.enabledCalled = false;
			// This runs for enabled = false as well as for deactivation, so a script that is only
			// disabled loses its coroutines here. In Unity, coroutines keep running when a
			// MonoBehaviour is disabled and stop only when its object is deactivated or the script
			// is destroyed.
			coroutines.RemoveAll(c => c.owner == b);
			Messages.Call(b, "OnDisable", null, false);
		}

		internal static void ActivityChanged(GameObject go, bool nowActive)
		{
			if (!nowActive) Physics.Forget();
			foreach (Transform t in go.transform.Walk(true).ToArray())
			{
				if (nowActive && t.gameObject.activeInHierarchy) AutoPlay(t.gameObject);
				foreach (Component c in t.gameObject.components.ToArray())
				{
					if (!(c is MonoBehaviour b) || b.destroyed) continue;
					if (nowActive && t.gameObject.activeInHierarchy) Wake(b);
					else if (!nowActive) Disable(b);
				}
			}
		}

		internal static void EnabledChanged(Behaviour c)
		{
			if (!(c is MonoBehaviour b) || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) Wake(b); else Disable(b);
		}

		internal static void Awaken(IEnumerable<GameObject> created)
		{
			foreach (GameObject go in created)
				if (go.activeInHierarchy) AutoPlay(go);
			foreach (GameObject go in created)
				foreach (Component c in go.components.ToArray())
				{
					if (c is MonoBehaviour b)
					{
						behaviours.Add(b);
						if (go.activeInHierarchy) Wake(b);
					}
				}
		}

		// Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static bool Ready(Coroutine co, Type phase)
		{
			object w = co.waitingOn;
			if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) return phase == w.GetType();
			if (phase != null) return false;
			if (w == null) return true;
			if (w is WaitForSeconds s) return Time.time >= s.until;
			if (w is Coroutine c) return c.done;
			if (w is WWW www) return www.isDone;
			if (w is AsyncOperation op) return op.isDone;
			if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
			return true;
		}

		static void Resume(Type phase)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.owner.destroyed) { coroutines.Remove(co); continue; }
				if (!co.owner.gameObject.activeInHierarchy) continue;
				if (Ready(co, phase)) Step(co);
			}
		}

		static void Step(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					// As in Unity, a coroutine that throws is logged and ends.
					Exceptions.Add(e);
					Debug.LogException(e);
					co.stack.Clear();
					break;
				}
				if (!more)
				{
					co.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is WaitForSeconds s) s.until = Time.time + s.seconds;
				co.waitingOn = y;
				return;
			}
			co.done = true;
			coroutines.Remove(co);
		}

		// Invoke
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time, repeat = repeat });
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.OrderBy(i => i.at).ToArray())
			{
				if (!invokes.Contains(i) || i.at > Time.time) continue;
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
				if (i.owner.gameObject.activeInHierarchy || i.repeat <= 0) Messages.Call(i.owner, i.method, null, false);
			}
		}

		// Destruction
		internal static void ScheduleDestroy(Object obj, float at) { toDestroy.Add((obj, at)); }

		static void DestroyDue()
		{
			foreach (var d in toDestroy.ToArray())
			{
				if (d.at > Time.time) continue;
				toDestroy.Remove(d);
				DestroyNow(d.target);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform t in go.transform.Walk(true).Reverse().ToArray())
				{
					foreach (Component c in t.gameObject.components.ToArray()) DestroyComponent(c);
					t.gameObject.destroyed = true;
					GameObject.all.Remove(t.gameObject);
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			}
			else if (obj is Transform tr) DestroyNow(tr.gameObject);
			else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour b)
			{
				Disable(b);
				if (b.awoken) Messages.Call(b, "OnDestroy", null, false);
				behaviours.Remove(b);
				coroutines.RemoveAll(x => x.owner == b);
				invokes.RemoveAll(x => x.owner == b);
			}
			c.destroyed = true;
		}

		// Scenes
		internal static void LoadScene(string name)
		{
			if (!sceneBuilders.ContainsKey(name) && !Scenes.Contains(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (GameObject go in GameObject.all.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
			Application.loadedLevelName = name;
			Application.loadedLevel = Scenes.IndexOf(name);
			if (sceneBuilders.TryGetValue(name, out Action build)) build();
			foreach (GameObject go in GameObject.all.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour b && go.activeInHierarchy) Messages.Call(b, "OnLevelWasLoaded", Application.loadedLevel, true);
		}
	}
}
