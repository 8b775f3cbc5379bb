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
		/// <summary>
		/// No Graphic in this stub overrides this empty body, so Image.SetNativeSize does nothing
		/// here. Unity's Image resizes to its sprite.
		/// </summary>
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
		public Color normalColor, highlightedColor, pressedColor, disabledColor;
		public float colorMultiplier, fadeDuration;
	}

	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint }
		public bool interactable = true;
		public Transition transition = Transition.ColorTint;
		public ColorBlock colors;
		public Graphic targetGraphic;
		public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
		internal override void Reset() { if (!targetGraphic) targetGraphic = GetComponent<Graphic>(); }
		internal override void Prefab()
		{
			if (!GetComponent<Graphic>()) gameObject.AddComponent<Image>();
			Reset();
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public RectTransform fillRect;
		public float maxValue = 1;
		float m_Value;
		/// <summary>
		/// Clamps to 0..maxValue and raises no event. Unity's Slider clamps to minValue..maxValue
		/// and fires onValueChanged.
		/// </summary>
		public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, 0, maxValue); }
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
		public Text textComponent;
		string m_Text = "";
		public string text
		{
			get => m_Text;
			set
			{
				m_Text = value ?? "";
				if (textComponent) textComponent.text = m_Text;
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
