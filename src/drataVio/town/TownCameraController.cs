/*
 * Turns pointer input on the town's background object into camera movement and taps. Dragging pans
 * the camera, and scrolling or pinching changes its field of view while keeping the zoom point in
 * place. Every pan or zoom ends by clamping the camera's local position to a rectangle.
 * SetFovFactor rebuilds that rectangle from the current field of view, first when OnCameraReady
 * fires and again after each zoom. Taps that are not drags go to TownController.ProcessTouch.
 */
using System.Collections.Generic;
using drataVio.core;
using drataVio.scene;
using scene;
using UnityEngine;
using UnityEngine.EventSystems;

namespace drataVio.town
{
	public class TownCameraController : ATownCameraController, IPointerClickHandler, IScrollHandler, IPinchAndDragHandler
	{
		/// <summary>
		/// TownController passes these layer names to IgnoreLayers when it enters visit mode and to
		/// UnignoreLayers when it leaves.
		/// </summary>
		public const string IGNORE_DURING_VISIT_LAYER = "ignoreDuringVisit";
		public const string IGNORE_DURING_VISIT_AND_INTRO_LAYER = "ignoreDuringVisitAndIntro";
		
		public TownController town;
		
		public static readonly CameraState STATE_DEFAULT = new CameraState(new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0), 12, 1.8f);
		
		public static readonly CameraState	STATE_INTRO	= new CameraState(new Vector3(-3.78f, -8.5f, 123.8f), Quaternion.Euler(-7.28f, 1.27f, -0.49f), 13f, 1.8f, true);
		
		public static readonly CameraState STATE_BATTLE_DEFENSE = new CameraState(new Vector3(49.6f, -2.9f, 11.73f), Quaternion.Euler(4.1f, -16.2f, 4f), 6f, 1, true);
		public static readonly CameraState STATE_BATTLE_START = new CameraState(new Vector3(58.3f, -2.9f, 0.4f), Quaternion.Euler(4.69f, -16.56f, 4f), 5.5f, 1, true);
		public static readonly CameraState STATE_BATTLE_MIDDLE = new CameraState(new Vector3(15.19f, -18.24f, 33.78f), Quaternion.Euler(-2.58f, -6.17f, 3.58f), 6f, 1, true);
		public static readonly CameraState STATE_BATTLE_END = new CameraState(new Vector3(-13.07f, -23.94f, 41.66f), Quaternion.Euler(-6.31f, 3.84f, -1.61f), 5f, 1, true);
		public static readonly CameraState STATE_BATTLE_SPECIAL_EVENT = new CameraState(new Vector3(67f, -3.8f, 3.8f), Quaternion.Euler(4f, -20f, 4f), 5.5f, 1, true);

		/// <summary>
		/// SetFovFactor blends between this rectangle at MAX_FOV and BOUNDS_MIN_FOV at MIN_FOV.
		/// Both have zero depth, so clamping pins local z to 0. Here min is (-20,-6,0) and max is
		/// (16,16,0). BOUNDS_MIN_FOV gives (-38,-17,0) and (34,27,0).
		/// </summary>
		private static readonly Bounds BOUNDS_MAX_FOV = new Bounds(new Vector3(-2, 5, 0), new Vector3(36f, 22f, 0));
		private static readonly Bounds BOUNDS_MIN_FOV = new Bounds(new Vector3(-2, 5, 0), new Vector3(72f, 44f, 0));
		
		/// <summary>
		/// This is the horizontal plane through the world origin. The zoom helpers intersect screen
		/// rays with it to find the ground point under a screen position.
		/// </summary>
		private static readonly Plane groundPlane = new Plane(Vector3.up, Vector3.zero);
		
		private const float MAX_FOV = 13;
		private const float MIN_FOV = 4;
		
		/// <summary>
		/// These hold the drag anchor in the camera's local frame and the camera's local position
		/// when the drag began. OnDrag measures against both.
		/// </summary>
		private Vector3 _startMovePosition;
		private Vector3 _startLocalCameraPosition;
		/// <summary>
		/// The clamp limits stay at zero until SetFovFactor first runs. Until then ClampPosition
		/// pins the camera to its parent's origin.
		/// </summary>
		private Vector3 _minClamp;
		private Vector3 _maxClamp;
		
		/// <summary>
		/// These store the pinch span and the field of view at pinch start. Each OnPinch scales
		/// from them, not from the previous frame.
		/// </summary>
		private float _sqrDeltaStart;
		private float _fovStart;

		private void Start()
		{
			// The clamp limits depend on the camera's field of view, so they are first computed
			// once the base controller reports the camera as ready.
			OnCameraReady += UpdateScalesAndFactors;
		}

		private void UpdateScalesAndFactors(ACameraController cameraController)
		{
			SetFovFactor();
		}

		public void OnBeginDrag(PointerEventData e)
		{
			// Setting pointerDrag to null stops the event system from sending OnDrag and OnEndDrag
			// for this gesture.
			if (IsLocked() || IsAnimating())
			{
				e.pointerDrag = null;
				return;
			}
			
			Vector3? localWorldPosition = GetLocalWorldPosition(e);
			if (localWorldPosition == null)
			{
				e.pointerDrag = null;
				return;
			}
			// The hit point is stored in camera-local coordinates so OnDrag can compare later hits
			// in the same frame.
			_startMovePosition = camera.transform.InverseTransformPoint(localWorldPosition.Value);
			_startLocalCameraPosition = camera.transform.localPosition;
		}

		public void OnDrag(PointerEventData e)
		{
			Vector3? localWorldPosition = GetLocalWorldPosition(e);
			if (localWorldPosition == null)
			{
				e.pointerDrag = null;
				return;
			}
			Vector3 movePosition = camera.transform.InverseTransformPoint(localWorldPosition.Value);
			// The camera moves opposite to the pointer's movement, relative to where both were at
			// drag start, so the town appears to follow the finger.
			ClampPosition(_startLocalCameraPosition + (_startMovePosition - movePosition));
		}

		public void OnEndDrag(PointerEventData e)
		{
		}

		private void FocusZoomCenter(Vector3 zoomCenter)
		{
			// This shifts the camera so the ground point under the zoom position lands at the
			// safe-area centre. The field of view then changes around that point.
			Vector3 screenCenter = groundPlane.GetIntersection(camera.ScreenPointToRay(Screen.safeArea.center));
			Vector3 currentCursorWorld = groundPlane.GetIntersection(camera.ScreenPointToRay(zoomCenter));
			camera.transform.position += currentCursorWorld - screenCenter;
		}
		
		private void UnfocusZoomCenter(Vector3 zoomCenter)
		{
			// This reverses FocusZoomCenter, using the offset as it is after the field-of-view
			// change, so the point under the cursor stays about the same.
			Vector3 currentCursorWorld = groundPlane.GetIntersection(camera.ScreenPointToRay(zoomCenter));
			Vector3 screenCenter = groundPlane.GetIntersection(camera.ScreenPointToRay(Screen.safeArea.center));
			camera.transform.position += screenCenter - currentCursorWorld;
		}
		
		public void OnScroll(PointerEventData e)
		{
			if (IsLocked() || IsAnimating())
			{
				return;
			}
			FocusZoomCenter(e.position);
			float fovBefore = camera.fieldOfView;
			// A positive scroll y narrows the view. For example, 10 with a delta of 1 gives 9. At
			// 4, the same scroll stays at 4, so the check below skips the re-clamp.
			camera.fieldOfView = Mathf.Clamp(camera.fieldOfView - e.scrollDelta.y, MIN_FOV, MAX_FOV);
			UnfocusZoomCenter(e.position);
			if (fovBefore != camera.fieldOfView)
			{
				SetFovFactor();
				ClampPosition(camera.transform.localPosition);
			}
		}
		
		public void OnBeginPinch(PinchEventData e)
		{
			if (IsLocked() || IsAnimating())
			{
				e.First.pointerDrag = null;
				e.Second.pointerDrag = null;
				return;
			}
			// The floor keeps the starting span from being tiny, which would otherwise let a small
			// spread of the fingers produce a large zoom.
			_sqrDeltaStart = Mathf.Max(e.SqrDelta(), 10000);
			_fovStart = camera.fieldOfView;
		}
		
		public void OnPinch(PinchEventData e)
		{
			Vector2 avgPosition = e.AvgPosition();
			FocusZoomCenter(avgPosition);
			float fovBefore = camera.fieldOfView;
			// For example, with a start of 12, _sqrDeltaStart 40000 and SqrDelta 160000, the
			// result is 12 * sqrt(0.25) = 6. A SqrDelta of 0 gives an infinite ratio, which the
			// clamp turns into MAX_FOV.
			camera.fieldOfView = Mathf.Clamp(_fovStart * Mathf.Sqrt(_sqrDeltaStart / e.SqrDelta()), MIN_FOV, MAX_FOV);
			UnfocusZoomCenter(avgPosition);
			if (fovBefore != camera.fieldOfView)
			{
				SetFovFactor();
				ClampPosition(camera.transform.localPosition);
			}
		}
		
		public void OnEndPinch(PinchEventData e)
		{
		}

		/// <summary>
		/// This first uses the current raycast if it already hit this object. Otherwise it raycasts
		/// everything and takes the first hit on this object. It returns null when this object is
		/// not under the pointer, and callers then cancel the drag.
		/// </summary>
		private Vector3? GetLocalWorldPosition(PointerEventData e)
		{
			if (e.pointerCurrentRaycast.gameObject == gameObject)
			{
				return e.pointerCurrentRaycast.worldPosition;
			}
			
			var results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(e, results);
			foreach (RaycastResult result in results)
			{
				if (result.gameObject == gameObject)
				{
					return result.worldPosition;
				}
			}
			return null;
		}
		
		private void ClampPosition(Vector3 pos)
		{
			// Each axis is clamped separately to the limits last set by SetFovFactor.
			camera.transform.localPosition = new Vector3(Mathf.Clamp(pos.x, _minClamp.x, _maxClamp.x), Mathf.Clamp(pos.y, _minClamp.y, _maxClamp.y), Mathf.Clamp(pos.z, _minClamp.z, _maxClamp.z));
		}

		private void SetFovFactor()
		{
			if (camera.fieldOfView < MIN_FOV || camera.fieldOfView > MAX_FOV)
			{
				Debug.LogWarning("fieldOfView = " + camera.fieldOfView + " [" + MIN_FOV + ", " + MAX_FOV + "]");
			}
			
			// The factor is 0 at MIN_FOV and 1 at MAX_FOV. For example, at a field of view of 8.5
			// it is 0.5, giving a min of (-29,-11.5,0) and a max of (25,21.5,0). Outside the range
			// it extrapolates, which is why a warning is logged above.
			float fovFactor = (camera.fieldOfView - MIN_FOV) / (MAX_FOV - MIN_FOV);
			_minClamp = Vector3.Lerp(BOUNDS_MIN_FOV.min, BOUNDS_MAX_FOV.min, fovFactor);
			_maxClamp = Vector3.Lerp(BOUNDS_MIN_FOV.max, BOUNDS_MAX_FOV.max, fovFactor);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			// Releasing a drag also raises a click, so dragging events are ignored here to keep a
			// pan from being treated as a tap.
			if (IsLocked() || IsAnimating() || eventData.dragging)
			{
				return;
			}
			town.ProcessTouch(eventData.pressPosition, eventData.pointerPressRaycast.gameObject);
		}
	}
}
