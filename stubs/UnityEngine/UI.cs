// Stand-in for Unity UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems) and the empty
// UnityStandardAssets.Effects namespace: components that keep and fire what the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
	public class EventSystem : UIBehaviour { public static EventSystem current; }
	public class BaseEventData { }
	public class PointerEventData : BaseEventData { public Vector2 position; public int pointerId; }
}

namespace UnityStandardAssets.Effects
{
	internal static class Namespace { }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public class Font : Object { }

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
		public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) { color = target; }
		public void SetAllDirty() { }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		public Font font;
		public TextAnchor alignment;
		public float lineSpacing = 1f;
		public bool supportRichText = true;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite, overrideSprite;
		public float fillAmount = 1f;
		public bool preserveAspect, fillClockwise = true;
		public Type type;
		public void SetNativeSize() { }
	}

	public class RawImage : MaskableGraphic { public Texture texture; public Rect uvRect = new Rect(0, 0, 1, 1); }

	public class Selectable : UIBehaviour { public bool interactable = true; public Graphic targetGraphic; }

	/// <summary>A button: Press() is the player's tap, which fires onClick as Unity's event system would.</summary>
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public void Press() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		public Graphic graphic;
		bool on = true;
		public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
	}
	public class ToggleGroup : UIBehaviour { public bool allowSwitchOff; }

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue, maxValue = 1f;
		float current;
		public float value { get { return current; } set { float v = Mathf.Clamp(value, minValue, maxValue); if (v == current) return; current = v; onValueChanged.Invoke(v); } }
		public float normalizedValue { get { return maxValue == minValue ? 0 : (value - minValue) / (maxValue - minValue); } set { this.value = minValue + value * (maxValue - minValue); } }
	}

	public class Scrollbar : Selectable { public float value, size; }

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		public class OnChangeEvent : UnityEvent<string> { }
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChange = new OnChangeEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public Text textComponent;
		public Graphic placeholder;
		public int characterLimit;
		public bool isFocused;
		string current = "";
		public string text
		{
			get { return current; }
			set { current = value ?? ""; if (textComponent != null) textComponent.text = current; onValueChanged.Invoke(current); onValueChange.Invoke(current); }
		}
		public void ActivateInputField() { isFocused = true; }
		public void DeactivateInputField() { isFocused = false; }
	}

	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content, viewport;
		public bool horizontal = true, vertical = true, inertia = true;
		public float elasticity = 0.1f, decelerationRate = 0.135f, scrollSensitivity = 1f;
		public Vector2 velocity;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		Vector2 position;
		public Vector2 normalizedPosition { get { return position; } set { position = value; onValueChanged.Invoke(value); } }
		public float horizontalNormalizedPosition { get { return position.x; } set { normalizedPosition = new Vector2(value, position.y); } }
		public float verticalNormalizedPosition { get { return position.y; } set { normalizedPosition = new Vector2(position.x, value); } }
		public void StopMovement() { velocity = Vector2.zero; }
	}

	public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
	public class Shadow : UIBehaviour { public Color effectColor = new Color(0, 0, 0, 0.5f); public Vector2 effectDistance = new Vector2(1, -1); }
	public class Outline : Shadow { }
	public class LayoutElement : UIBehaviour { public float minWidth, minHeight, preferredWidth, preferredHeight; }
	public class GridLayoutGroup : UIBehaviour { public Vector2 cellSize, spacing; }
	public class ContentSizeFitter : UIBehaviour { }
	public class CanvasScaler : UIBehaviour { }
	public class GraphicRaycaster : UIBehaviour { }
}

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public bool overrideSorting;
	}
	public class CanvasGroup : Behaviour { public float alpha = 1f; public bool interactable = true, blocksRaycasts = true; }
}
