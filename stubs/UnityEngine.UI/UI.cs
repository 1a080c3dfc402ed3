// Stand-in for the Unity engine (UnityEngine.UI): the widgets keep their values and raise their events; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class VertexHelper { public void Clear() { } public int currentVertCount => 0; }

	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material;
		public RectTransform rectTransform => transform as RectTransform;
		public Canvas canvas => GetComponentInParent<Canvas>();
		protected virtual void OnPopulateMesh(VertexHelper vh) { }
		public virtual void SetAllDirty() { }
		public virtual void SetVerticesDirty() { }
		/// <summary>
		/// The alpha is written into color at once and duration is ignored. Unity instead fades the
		/// canvas renderer's color over time and leaves color unchanged.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { color = targetColor; }
	}
	public abstract class MaskableGraphic : Graphic { public bool maskable = true; }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		/// <summary>
		/// Setting this replaces sprite. Unity keeps the override apart and falls back to sprite
		/// only while the override is null.
		/// </summary>
		public Sprite overrideSprite { get { return sprite; } set { sprite = value; } }
		public Type type;
		public float fillAmount = 1f;
		public bool preserveAspect;
		public void SetNativeSize() { }
	}
	public class RawImage : MaskableGraphic { public Texture texture; public Rect uvRect = new Rect(0, 0, 1, 1); }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public class Font : Object { }
	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		public Font font;
		public TextAnchor alignment;
		public bool supportRichText = true;
		public float preferredWidth => (text ?? "").Length * fontSize * 0.6f;
		/// <summary>
		/// The height is an estimate of 1.2 × fontSize per line, so "a\nb" at size 14 gives 2 ×
		/// 16.8 = 33.6. Unity measures the laid-out glyphs.
		/// </summary>
		public float preferredHeight => fontSize * 1.2f * (1 + (text ?? "").Split('\n').Length - 1);
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public bool IsInteractable() => interactable;
		public virtual void Select() { }
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>A click as the EventSystem gives it: only an active, interactable button reacts.</summary>
		public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && interactable) onClick.Invoke(); }
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		[SerializeField] bool m_IsOn;
		/// <summary>
		/// The group is never told. Unity's ToggleGroup switches the other toggles off when this
		/// one turns on.
		/// </summary>
		public bool isOn { get { return m_IsOn; } set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
	}
	public class ToggleGroup : UIBehaviour { public bool allowSwitchOff; }

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0f;
		public float maxValue = 1f;
		public bool wholeNumbers;
		[SerializeField] float m_Value;
		public float value
		{
			get { return m_Value; }
			set { var v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); }
		}
		public float normalizedValue { get { return maxValue == minValue ? 0 : (value - minValue) / (maxValue - minValue); } set { this.value = minValue + (maxValue - minValue) * value; } }
	}

	public class Dropdown : Selectable
	{
		[Serializable] public class OptionData { public string text; public Sprite image; public OptionData() { } public OptionData(string text) { this.text = text; } }
		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		public List<OptionData> options = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();
		[SerializeField] int m_Value;
		/// <summary>
		/// The value is not clamped to the options. Unity clamps it to 0…options.Count−1 and
		/// refreshes the caption.
		/// </summary>
		public int value { get { return m_Value; } set { if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); } }
		public void AddOptions(List<string> o) { foreach (var s in o) options.Add(new OptionData(s)); }
		public void ClearOptions() { options.Clear(); }
		public void RefreshShownValue() { }
	}

	public class InputField : Selectable
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		public int characterLimit;
		public Text textComponent;
		[SerializeField] string m_Text = "";
		/// <summary>
		/// The event fires even when the text is unchanged, and characterLimit is not applied.
		/// Unity skips both in that case.
		/// </summary>
		public string text { get { return m_Text; } set { m_Text = value ?? ""; onValueChanged.Invoke(m_Text); } }
	}

	public class ScrollRect : UIBehaviour
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content;
		public RectTransform viewport;
		public Vector2 velocity;
		public bool horizontal = true, vertical = true, inertia = true;
		public Vector2 normalizedPosition;
		public float horizontalNormalizedPosition { get { return normalizedPosition.x; } set { normalizedPosition.x = value; } }
		public float verticalNormalizedPosition { get { return normalizedPosition.y; } set { normalizedPosition.y = value; } }
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		public void StopMovement() { velocity = Vector2.zero; }
	}

	public class CanvasScaler : UIBehaviour { public Vector2 referenceResolution = new Vector2(1080, 1920); public float matchWidthOrHeight; }
	public abstract class BaseMeshEffect : UIBehaviour { public virtual void ModifyMesh(VertexHelper vh) { } }
	public class Shadow : BaseMeshEffect { public Color effectColor = Color.black; public Vector2 effectDistance = new Vector2(1, -1); }
	public class Outline : Shadow { }
	public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
	public class RectMask2D : UIBehaviour { }
	public abstract class LayoutGroup : UIBehaviour { }
	public class HorizontalLayoutGroup : LayoutGroup { public float spacing; }
	public class VerticalLayoutGroup : LayoutGroup { public float spacing; }
	public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize; public Vector2 spacing; }
	public class ContentSizeFitter : UIBehaviour { }
	public class LayoutElement : UIBehaviour { public float preferredWidth, preferredHeight; }
	public class GraphicRaycaster : UIBehaviour { }
}
