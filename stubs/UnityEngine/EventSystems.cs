// Stand-in for the Unity engine, not the engine.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class BaseEventData
	{
		/// <summary>
		/// The event system passed in is dropped in this stub, while Unity's BaseEventData keeps it
		/// for members such as currentInputModule and selectedObject.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public GameObject pointerDrag { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public Vector2 scrollDelta { get; set; }
		public bool dragging { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
		public Vector3 worldPosition;
	}

	public class EventSystem : UIBehaviour
	{
		static EventSystem _current;
		// There is always one here: made on first use.
		public static EventSystem current
		{
			get
			{
				if (!_current) _current = new GameObject("EventSystem").AddComponent<EventSystem>();
				return _current;
			}
			set => _current = value;
		}
		// No physics here: finds nothing.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) => raycastResults.Clear();
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
}
