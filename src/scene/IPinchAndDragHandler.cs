using UnityEngine;
using UnityEngine.EventSystems;

namespace scene
{
    /// <summary>
    /// A camera that one pointer drags and two pointers pinch.
    /// </summary>
    public interface IPinchAndDragHandler
    {
        void OnBeginDrag(PointerEventData e);
        void OnDrag(PointerEventData e);
        void OnEndDrag(PointerEventData e);
        void OnBeginPinch(PinchEventData e);
        void OnPinch(PinchEventData e);
        void OnEndPinch(PinchEventData e);
    }

    public class PinchEventData
    {
        public readonly PointerEventData First;
        public readonly PointerEventData Second;

        public PinchEventData(PointerEventData first, PointerEventData second)
        {
            First = first;
            Second = second;
        }

        /// <summary>
        /// The squared distance between the two pointers.
        /// </summary>
        public float SqrDelta()
        {
            return (First.position - Second.position).sqrMagnitude;
        }

        public Vector2 AvgPosition()
        {
            return (First.position + Second.position) / 2;
        }
    }
}
