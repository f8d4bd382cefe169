// Stand-in for Unity UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems) and the empty
// UnityStandardAssets.Effects namespace: components that keep and fire what the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityStandardAssets.Effects
{
	internal static class Namespace { }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Selectable : UIBehaviour { public bool interactable = true; }

	/// <summary>A button: Press() is the player's tap, which fires onClick as Unity's event system would.</summary>
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public void Press() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
	}

	public class InputField : Selectable
	{
		public Text textComponent;
		string current = "";
		public string text
		{
			get { return current; }
			set { current = value ?? ""; if (textComponent != null) textComponent.text = current; }
		}
	}
}
