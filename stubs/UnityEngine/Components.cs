// Stand-in for Unity's built-in components the scripts use: legacy Animation (named states that advance with frames),
// Animator (parameters and state), audio, renderers, sprites, materials, particles, Camera and TextMesh.
// Art and sound are plain objects that keep what is set on them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0 }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	[Serializable]
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float length = 1f;
		public float time;
		public float speed = 1f;
		public bool enabled;
		public WrapMode wrapMode;
		public float normalizedTime { get { return length > 0 ? time / length : 1f; } set { time = value * length; } }
	}

	/// <summary>Legacy Animation: named states (1 s long unless set); a played state runs until its length, or loops.</summary>
	public class Animation : Behaviour
	{
		internal static readonly List<Animation> live = new List<Animation>();
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public Animation() { live.Add(this); }

		public AnimationState this[string name] { get { return State(name); } }
		public int GetClipCount() { return states.Count; }

		AnimationState State(string name)
		{
			AnimationState s = states.FirstOrDefault(x => x.name == name);
			if (s == null)
			{
				s = new AnimationState { name = name, wrapMode = wrapMode, clip = new AnimationClip { name = name } };
				states.Add(s);
			}
			return s;
		}

		/// <summary>Adds a clip as a named state (the host's part: the clips come from the editor in Unity).</summary>
		public void AddClip(AnimationClip c, string name)
		{
			AnimationState s = State(name);
			s.clip = c;
			s.length = c.length;
			s.wrapMode = c.wrapMode;
			if (clip == null) clip = c;
		}
		public AnimationClip GetClip(string name) { return states.FirstOrDefault(x => x.name == name)?.clip; }

		string DefaultName { get { return clip != null ? (states.FirstOrDefault(s => s.clip == clip)?.name ?? clip.name) : (states.FirstOrDefault()?.name ?? "default"); } }

		public bool Play() { return Play(DefaultName); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			// The others stop and rewind; the state plays on from its time: 0 unless a script set it (e.g. the end, to play backwards).
			AnimationState s = State(animation);
			foreach (AnimationState other in states) if (other != s) { other.enabled = false; other.time = 0f; }
			s.enabled = true;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }
		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = states.FirstOrDefault(x => x.name == name); return s != null && s.enabled; }

		internal static void Advance(float dt)
		{
			Animator.live.RemoveAll(a => a.destroyed);
			foreach (Animator a in Animator.live) if (a.enabled && a.gameObject.activeInHierarchy) a.SetTime(a.GetTime() + dt * a.speed);
			live.RemoveAll(a => a.destroyed);
			foreach (Animation a in live.ToArray())
			{
				if (!a.enabled || !a.gameObject.activeInHierarchy) continue;
				foreach (AnimationState s in a.states)
				{
					if (!s.enabled) continue;
					s.time += dt * s.speed;
					bool ended = s.speed >= 0 ? s.time >= s.length : s.time <= 0f;
					if (ended && s.wrapMode != WrapMode.Loop && s.wrapMode != WrapMode.PingPong && s.wrapMode != WrapMode.ClampForever)
					{
						// A clip that has played out stops and rewinds.
						s.time = 0f;
						s.enabled = false;
					}
				}
			}
		}
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public bool IsName(string n) { return name == n || (name != null && name.EndsWith("." + n)); }
	}

	/// <summary>Animator: keeps its parameters and the state last played.</summary>
	public class Animator : Behaviour
	{
		internal static readonly List<Animator> live = new List<Animator>();
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state = "";
		float time;
		public Animator() { live.Add(this); }
		/// <summary>The time played in the current state; it advances with frames.</summary>
		public float GetTime() { return time; }
		public void SetTime(double t) { time = (float)t; }
		public float speed = 1f;

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void Play(string stateName) { Play(stateName, 0, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; time = normalizedTime; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { name = state }; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}

	public class Shader : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public Material(Shader shader) { }
		public void SetTextureOffset(string n, Vector2 o) { values[n + "_ST"] = o; }
		public Vector2 GetTextureOffset(string n) { return values.TryGetValue(n + "_ST", out object v) ? (Vector2)v : Vector2.zero; }
	}

	public class Renderer : Component
	{
		bool isEnabled = true;
		Material[] mats = { new Material((Shader)null) };
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Material material { get { return mats[0]; } set { mats[0] = value; } }
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }
	public class LineRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
	}
	public class MeshFilter : Component { public Mesh mesh = new Mesh(); }

	public class TextMesh : Component
	{
		public string text = "";
	}

	/// <summary>Shuriken particles: the time played, as a script reads it.</summary>
	public class ParticleSystem : Component
	{
		public float time;
	}

	/// <summary>Legacy particle emitter: keeps whether it emits and the velocity it gives.</summary>
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public Vector3 worldVelocity;
	}
	public class EllipsoidParticleEmitter : ParticleEmitter { }

	/// <summary>A camera looking down -z at the x/y plane; screen points map to world points through its size.</summary>
	public class Camera : Behaviour
	{
		static Camera mainCamera;
		public static Camera main
		{
			get
			{
				if (mainCamera != null && mainCamera.gameObject.activeInHierarchy) return mainCamera;
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go != null ? go.GetComponent<Camera>() : null;
			}
			set { mainCamera = value; }
		}
		public float orthographicSize = 5f;

		float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float u = UnitsPerPixel;
			return transform.position + new Vector3((p.x - Screen.width / 2f) * u, (p.y - Screen.height / 2f) * u, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float u = UnitsPerPixel;
			Vector3 d = p - transform.position;
			return new Vector3(d.x / u + Screen.width / 2f, d.y / u + Screen.height / 2f, d.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 WorldToViewportPoint(Vector3 p) { return ScreenToViewportPoint(WorldToScreenPoint(p)); }
		/// <summary>A ray from the screen point straight into the scene (+z), as an orthographic camera casts it.</summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 origin = ScreenToWorldPoint(p);
			origin.z = transform.position.z;
			return new Ray(origin, Vector3.forward);
		}
	}
}
