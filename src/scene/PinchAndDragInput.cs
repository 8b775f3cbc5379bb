using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace scene
{
	/// <summary>
	/// Turns the pointers dragged over a camera's ground into a drag with one finger and a pinch
	/// with two, handed to the IPinchAndDragHandler on the same object. A handler that clears a
	/// pointer's pointerDrag cancels that pointer's gesture, as the event system does.
	/// </summary>
	public class PinchAndDragInput : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		private readonly List<PointerEventData> _pointers = new List<PointerEventData>();
		private PinchEventData _pinch;

		private IPinchAndDragHandler handler
		{
			get { return GetComponent<IPinchAndDragHandler>(); }
		}

		public void OnBeginDrag(PointerEventData e)
		{
			e.pointerDrag = gameObject;
			_pointers.Add(e);
			if (_pointers.Count == 1)
			{
				handler.OnBeginDrag(e);
			}
			else if (_pointers.Count == 2)
			{
				// A second finger ends the first one's drag and starts a pinch of both.
				handler.OnEndDrag(_pointers[0]);
				_pinch = new PinchEventData(_pointers[0], _pointers[1]);
				handler.OnBeginPinch(_pinch);
			}
			DropCancelled();
		}

		public void OnDrag(PointerEventData e)
		{
			if (!_pointers.Contains(e))
			{
				return;
			}
			if (_pinch != null)
			{
				handler.OnPinch(_pinch);
			}
			else if (_pointers.Count == 1)
			{
				handler.OnDrag(e);
			}
			DropCancelled();
		}

		public void OnEndDrag(PointerEventData e)
		{
			if (!_pointers.Remove(e))
			{
				return;
			}
			if (_pinch != null)
			{
				handler.OnEndPinch(_pinch);
				_pinch = null;
				// The finger left on the ground drags on from where it is.
				if (_pointers.Count == 1)
				{
					handler.OnBeginDrag(_pointers[0]);
				}
			}
			else if (_pointers.Count == 0)
			{
				handler.OnEndDrag(e);
			}
		}

		private void DropCancelled()
		{
			_pointers.RemoveAll(p => p.pointerDrag == null);
			if (_pinch != null && _pointers.Count < 2)
			{
				_pinch = null;
			}
		}
	}
}
