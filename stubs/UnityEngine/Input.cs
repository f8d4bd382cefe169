// Stand-in for Unity's Input: what the device would report, set by the host (Input.Press*/Release*) and read by the scripts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { Escape = 27 }
	public enum TouchScreenKeyboardType { Default }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<int> buttonsHeld = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
		static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static readonly HashSet<string> namedDown = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] current = new Touch[0], next = new Touch[0];
		static readonly List<System.Action> pending = new List<System.Action>();

		public static Vector3 mousePosition;
		/// <summary>
		/// Nothing adds a touch, so touches stays empty and touchCount is 0, where Unity reports
		/// the fingers on the screen.
		/// </summary>
		public static Touch[] touches { get { return current.ToArray(); } }
		public static int touchCount { get { return current.Length; } }

		public static bool GetMouseButton(int button) { return buttonsHeld.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// GetButtonDown is always false and GetAxis always 0 here, since nothing fills namedDown
		/// or axes; Unity reads both from the buttons and axes set up in its input manager.
		/// </summary>
		public static bool GetButtonDown(string name) { return namedDown.Contains(name); }
		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }

		// The host's side: what happens on the device during the next frame.
		public static void PressMouse(int button, Vector3 position) { pending.Add(() => { mousePosition = position; buttonsHeld.Add(button); buttonsDown.Add(button); }); }
		public static void ReleaseMouse(int button) { pending.Add(() => { buttonsHeld.Remove(button); buttonsUp.Add(button); }); }
		public static void PressKey(KeyCode key) { pending.Add(() => { keysHeld.Add(key); keysDown.Add(key); }); }
		public static void ReleaseKey(KeyCode key) { pending.Add(() => { keysHeld.Remove(key); keysUp.Add(key); }); }

		internal static void BeginFrame()
		{
			buttonsDown.Clear(); buttonsUp.Clear(); keysDown.Clear(); keysUp.Clear(); namedDown.Clear();
			current = next;
			next = current.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => { t.phase = TouchPhase.Stationary; return t; }).ToArray();
			foreach (System.Action a in pending) a();
			pending.Clear();
		}

		internal static void Reset()
		{
			buttonsHeld.Clear(); buttonsDown.Clear(); buttonsUp.Clear(); keysHeld.Clear(); keysDown.Clear(); keysUp.Clear();
			namedDown.Clear(); axes.Clear(); pending.Clear(); current = new Touch[0]; next = new Touch[0]; mousePosition = Vector3.zero;
		}
	}

	public class TouchScreenKeyboard
	{
		public string text;
		public static TouchScreenKeyboard Open(string text) { return new TouchScreenKeyboard { text = text }; }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection, bool multiline, bool secure) { return Open(text); }
	}
}
