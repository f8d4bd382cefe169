// Stand-in for Unity's built-in components the scripts use: legacy Animation (named states that advance with frames),
// Animator (parameters and state), audio, renderers, sprites, materials, particles, Camera and TextMesh.
// Art and sound are plain objects that keep what is set on them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
		public bool legacy = true;
	}

	[Serializable]
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float length = 1f;
		public float time;
		public float speed = 1f;
		public float weight;
		public bool enabled;
		public WrapMode wrapMode;
		public int layer;
		public float normalizedTime { get { return length > 0 ? time / length : 1f; } set { time = value * length; } }
	}

	/// <summary>Legacy Animation: named states (1 s long unless set); a played state runs until its length, or loops.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		internal static readonly List<Animation> live = new List<Animation>();
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public bool animatePhysics;

		public Animation() { live.Add(this); }

		public AnimationState this[string name] { get { return State(name); } }
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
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
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			foreach (AnimationState other in states) other.enabled = false;
			// The state plays on from its time: 0 unless a script set it (e.g. the end, to play backwards).
			AnimationState s = State(animation);
			s.enabled = true;
			s.weight = 1f;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
		public AnimationState PlayQueued(string animation) { Play(animation); return State(animation); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation); }
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = State(name); s.enabled = false; s.time = 0f; }
		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
		public void Rewind(string name) { State(name).time = 0f; }
		public void Sample() { }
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
		public float normalizedTime;
		public float length;
		public bool IsName(string n) { return name == n || (name != null && name.EndsWith("." + n)); }
	}

	public class RuntimeAnimatorController : Object { }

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
		public RuntimeAnimatorController runtimeAnimatorController;
		public bool applyRootMotion;

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) ? (int)v : 0; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) ? (float)v : 0f; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters[name] = false; }
		public void Play(string stateName) { Play(stateName, 0, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; time = normalizedTime; }
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { name = state, length = 1f, normalizedTime = time }; }
	}

	public class AudioClip : Object { public float length = 1f; }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time;
		public bool mute, loop, playOnAwake = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Play(ulong delay) { isPlaying = true; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void UnPause() { isPlaying = true; }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }

	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public bool LoadImage(byte[] data) { return data != null; }
		public void Apply() { }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		public int renderQueue;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; }
		public void SetColor(string n, Color c) { values[n] = c; if (n == "_Color") color = c; }
		public Color GetColor(string n) { return values.TryGetValue(n, out object v) ? (Color)v : color; }
		public void SetFloat(string n, float f) { values[n] = f; }
		public float GetFloat(string n) { return values.TryGetValue(n, out object v) ? (float)v : 0f; }
		public void SetTexture(string n, Texture t) { values[n] = t; }
		public void SetTextureOffset(string n, Vector2 o) { values[n + "_ST"] = o; if (n == "_MainTex") mainTextureOffset = o; }
		public Vector2 GetTextureOffset(string n) { return n == "_MainTex" ? mainTextureOffset : values.TryGetValue(n + "_ST", out object v) ? (Vector2)v : Vector2.zero; }
	}

	public class Renderer : Component
	{
		bool isEnabled = true;
		Material[] mats = { new Material((Shader)null) };
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool isVisible { get { return isEnabled && gameObject.activeInHierarchy; } }
		public string sortingLayerName = "Default";
		public int sortingLayerID, sortingOrder;
		public Material material { get { return mats[0]; } set { mats[0] = value; } }
		public Material sharedMaterial { get { return mats[0]; } set { mats[0] = value; } }
		public Material[] materials { get { return mats; } set { mats = value; } }
		public Material[] sharedMaterials { get { return mats; } set { mats = value; } }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class Sprite : Object
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public Texture2D texture;
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width, rect.height, 0)); } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		public int positionCount;
		readonly Dictionary<int, Vector3> points = new Dictionary<int, Vector3>();
		public void SetPosition(int index, Vector3 p) { points[index] = p; }
		public Vector3 GetPosition(int index) { return points.TryGetValue(index, out Vector3 p) ? p : Vector3.zero; }
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}
	public class TrailRenderer : Renderer { public float time; }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
	}
	public class MeshFilter : Component { public Mesh mesh = new Mesh(); public Mesh sharedMesh; }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public float characterSize = 1f;
	}

	/// <summary>Shuriken particles: plays, stops and counts what it is asked to emit.</summary>
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public float time, startLifetime = 1f, startSpeed, startSize = 1f, duration = 1f;
		public Color startColor = Color.white;
		public bool loop = true, playOnAwake = true;
		public int particleCount { get; private set; }
		public bool isStopped { get { return !isPlaying; } }
		public void Play() { isPlaying = true; }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Stop(bool withChildren) { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void Clear() { particleCount = 0; }
		public void Emit(int count) { particleCount += count; }
		public void Simulate(float t) { time += t; }
	}

	/// <summary>Legacy particle emitter: keeps whether it emits and how many it was asked to emit.</summary>
	public class ParticleEmitter : Component
	{
		public bool emit = true, enabled = true;
		public float minSize, maxSize, minEnergy, maxEnergy, minEmission, maxEmission;
		public Vector3 worldVelocity, localVelocity;
		public int particleCount { get; private set; }
		public void Emit() { particleCount++; }
		public void Emit(int count) { particleCount += count; }
		public void ClearParticles() { particleCount = 0; }
	}
	public class EllipsoidParticleEmitter : ParticleEmitter { }

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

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
		public static Camera current { get { return main; } }
		public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth, aspect = 16f / 9f;
		public bool orthographic = true;
		public Color backgroundColor;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags;
		public Rect rect = new Rect(0, 0, 1, 1);
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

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
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
		public Vector3 WorldToViewportPoint(Vector3 p) { return ScreenToViewportPoint(WorldToScreenPoint(p)); }
		/// <summary>A ray from the screen point straight into the scene (+z), as an orthographic camera casts it.</summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 origin = ScreenToWorldPoint(p);
			origin.z = transform.position.z;
			return new Ray(origin, Vector3.forward);
		}
	}

	public class Light : Behaviour { public Color color = Color.white; public float intensity = 1f; }
	public class GUIElement : Behaviour { }

	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}
	public struct Keyframe { public float time, value; public Keyframe(float time, float value) { this.time = time; this.value = value; } }
}
