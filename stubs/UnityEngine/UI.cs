// Stand-in for the Unity engine, not the engine.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Material material;
		public RectTransform rectTransform => (RectTransform)transform;
		public virtual void SetNativeSize() { }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
		public float colorMultiplier, fadeDuration;
		public static ColorBlock defaultColorBlock => new ColorBlock
		{
			normalColor = Color.white,
			highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f),
			pressedColor = new Color(0.78431374f, 0.78431374f, 0.78431374f),
			selectedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f),
			disabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5019608f),
			colorMultiplier = 1,
			fadeDuration = 0.1f,
		};
	}

	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		public bool interactable = true;
		public Transition transition = Transition.ColorTint;
		public ColorBlock colors = ColorBlock.defaultColorBlock;
		public Graphic targetGraphic;
		public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
		public bool IsInteractable() => interactable;
		internal override void Reset() { if (!targetGraphic) targetGraphic = GetComponent<Graphic>(); }
		internal override void Prefab()
		{
			if (!GetComponent<Graphic>()) gameObject.AddComponent<Image>();
			Reset();
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		// A tap: runs onClick if the button is active and interactable, as the engine does.
		public void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) onClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public RectTransform fillRect;
		public float minValue, maxValue = 1;
		public bool wholeNumbers;
		float m_Value;
		public float value
		{
			get => m_Value;
			set
			{
				var v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				if (m_Value == v) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
		internal override void Prefab()
		{
			base.Prefab();
			if (!fillRect)
			{
				var fill = new GameObject("Fill");
				fill.transform.SetParent(transform, false);
				fill.AddComponent<Image>();
				fillRect = (RectTransform)fill.transform;
			}
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		public Text textComponent;
		public int characterLimit;
		string m_Text = "";
		public string text
		{
			get => m_Text;
			set
			{
				value ??= "";
				if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
				if (m_Text == value) return;
				m_Text = value;
				if (textComponent) textComponent.text = value;
				onValueChanged.Invoke(value);
			}
		}
		internal override void Prefab()
		{
			base.Prefab();
			if (!textComponent)
			{
				var t = new GameObject("Text");
				t.transform.SetParent(transform, false);
				textComponent = t.AddComponent<Text>();
				textComponent.text = m_Text;
			}
		}
	}
}
