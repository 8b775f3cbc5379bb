/*
 * Turns drag, scroll-wheel and pinch input into movement and zoom of the map camera, and passes
 * clicks on to MapController. A drag moves the camera by how far the grabbed point has moved.
 * Scroll and pinch change fieldOfView within 22 to 68 and keep the ground point under the cursor
 * or pinch centre fixed on screen. After any zoom, SetFovFactor rebuilds the allowed position box
 * (_minClamp, _maxClamp), and every move then goes through ClampPosition. The Begin handlers store
 * the start state that the matching drag or pinch handlers read.
 */
using drataVio.core;
using scene;
using UnityEngine;
using UnityEngine.EventSystems;

namespace drataVio.map
{
    public class MapCameraController : ACameraController, IPointerClickHandler, IScrollHandler, IPinchAndDragHandler
    {
        #region Constants

        public static readonly CameraState STATE_INTRO_1 = new CameraState(new Vector3(-22, 23, 76), Quaternion.Euler(0, 0, 0), 50, 1.3f, true);
        public static readonly CameraState STATE_INTRO_2 = new CameraState(new Vector3(-22, 36, 52), Quaternion.Euler(0, 0, 0), 50, 1.3f, true);
        public static readonly CameraState STATE_INTRO_3 = new CameraState(new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0), 68, 1.9f, true);
        public static readonly CameraState STATE_DEFAULT = new CameraState(new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0), 68, 1.9f);
        public static readonly CameraState STATE_GROUPWAR = new CameraState(new Vector3(49, 43, 0), Quaternion.Euler(0, 0, 0), 22, 2.1f);

        /// <summary>
        /// Horizontal plane at y = 0; screen points are projected onto it to find which ground
        /// point lies under the cursor.
        /// </summary>
        private static readonly Plane groundPlane = new Plane(Vector3.up, Vector3.zero);
        /// <summary>
        /// Bounds takes a centre and a size, so this allows ±20 in x and ±6 in y at the widest
        /// view. BOUNDS_MIN_FOV allows ±100 and ±60 when fully zoomed in. Both have zero z size,
        /// which pins z to 0.
        /// </summary>
        private static readonly Bounds BOUNDS_MAX_FOV = new Bounds(new Vector3(0, 0f, 0), new Vector3(40, 12f, 0));
        private static readonly Bounds BOUNDS_MIN_FOV = new Bounds(new Vector3(0, 0f, 0), new Vector3(200, 120f, 0));
        private const float MAX_FOV = 68f;
        private const float MIN_FOV = 22f;
        #endregion
        
        #region Members

        public MapController map;
        
        private Vector3 _startMovePosition;
        private Vector3 _startLocalCameraPosition;
        /// <summary>
        /// Both stay at zero until SetFovFactor first runs. Until then ClampPosition would pin the
        /// camera to the local origin.
        /// </summary>
        private Vector3 _minClamp;
        private Vector3 _maxClamp;
        
        /// <summary>
        /// Start-of-pinch squared distance from e.SqrDelta(), raised to at least 10000.
        /// </summary>
        private float _sqrDeltaStart;
        private float _fovStart;

        #endregion
        
        #region Lifecycle
        
        private void Start()
        {
            // The clamp box can only be computed once the base class reports the camera as ready.
            OnCameraReady += UpdateScalesAndFactors;
        }
        
        private void UpdateScalesAndFactors(ACameraController cameraController)
        {     
            SetFovFactor();
        }
        #endregion
        #region Input

        /// <summary>
        /// Setting pointerDrag to null stops the EventSystem from sending further drag events for
        /// this gesture. That is why OnDrag has no lock check of its own.
        /// </summary>
        public void OnBeginDrag(PointerEventData e)
        {
            if (IsLocked() || IsAnimating())
            {
                e.pointerDrag = null;
                return;
            }

            var worldPos = GetLocalWorldPosition(e);

            if (!worldPos.HasValue)
            {
                e.pointerDrag = null;
                return;
            }

            // The grab point and the camera position are stored in camera-local space so that
            // OnDrag can compare them with later hits.
            _startMovePosition = camera.transform.InverseTransformPoint(worldPos.Value);
            _startLocalCameraPosition = camera.transform.localPosition;
        }
        
        public void OnDrag(PointerEventData e)
        {
            var worldPos = GetLocalWorldPosition(e);

            if (!worldPos.HasValue)
            {
                e.pointerDrag = null;
                return;
            }
            
            var pos = camera.transform.InverseTransformPoint(worldPos.Value);
            // The camera moves opposite to the pointer. For example, a grab at local x = 5 that is
            // now hit at x = 3 moves the camera +2 in x from where the drag started.
            pos = _startLocalCameraPosition + (_startMovePosition - pos);
            
            ClampPosition(pos);
        }

        public void OnEndDrag(PointerEventData e)
        {
            
        }
        
        /// <summary>
        /// The shift between the two ground hits lies in the plane, so moving the camera by it
        /// brings the point under zoomCenter to the safe-area centre. The zoom then happens around
        /// that centre.
        /// </summary>
        private void FocusZoomCenter(Vector3 zoomCenter)
        {
            var screenCenter = groundPlane.GetIntersection(camera.ScreenPointToRay(Screen.safeArea.center));
            var currentCursorWorld = groundPlane.GetIntersection(camera.ScreenPointToRay(zoomCenter));
            camera.transform.position += currentCursorWorld - screenCenter;
        }

        /// <summary>
        /// Undoes FocusZoomCenter after the zoom, so the same ground point ends up back under the
        /// cursor.
        /// </summary>
        private void UnfocusZoomCenter(Vector3 zoomCenter)
        {
            var currentCursorWorld = groundPlane.GetIntersection(camera.ScreenPointToRay(zoomCenter));
            var screenCenter = groundPlane.GetIntersection(camera.ScreenPointToRay(Screen.safeArea.center));
            camera.transform.position += screenCenter - currentCursorWorld;
        }

        public void OnScroll(PointerEventData e)
        {
            if (IsLocked() || IsAnimating())
            {
                return;
            }

            FocusZoomCenter(e.position);
            var fovBefore = camera.fieldOfView;
            
            // Each scroll unit changes the view by one degree, and a positive delta zooms in. For
            // example, 23 minus 3 clamps to 22.
            camera.fieldOfView = Mathf.Clamp(camera.fieldOfView - e.scrollDelta.y, MIN_FOV, MAX_FOV);
            
            UnfocusZoomCenter(e.position);

            // The box is rebuilt only when the view actually changed. The clamp is needed because
            // the focus and unfocus shifts can push the camera outside it.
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

            // The floor keeps a tiny starting distance from producing huge zoom ratios.
            _sqrDeltaStart = Mathf.Max(e.SqrDelta(), 10000);
            _fovStart = camera.fieldOfView;
        }

        public void OnPinch(PinchEventData e)
        {
            var avgPos = e.AvgPosition();
            FocusZoomCenter(avgPos);
            
            var fovBefore = camera.fieldOfView;
            
            // The view scales with start distance over current distance. With _fovStart 60,
            // spreading the fingers to twice the distance gives SqrDelta four times larger and 60
            // × 0.5 = 30. Halving the distance gives 120, which is clamped to 68.
            camera.fieldOfView = Mathf.Clamp(_fovStart * Mathf.Sqrt(_sqrDeltaStart / e.SqrDelta()), MIN_FOV, MAX_FOV);
            
            UnfocusZoomCenter(avgPos);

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
        /// Returns the world point where the pointer hits this object. It uses the current raycast
        /// when that already hit it; otherwise it takes the first hit on this object from a full
        /// raycast. It returns null if there is no hit on this object.
        /// </summary>
        private Vector3? GetLocalWorldPosition(PointerEventData e)
        {
            var raycast = e.pointerCurrentRaycast;
           
            if (raycast.gameObject == gameObject)
            {
                return e.pointerCurrentRaycast.worldPosition;             
            }
            
            var results = new System.Collections.Generic.List<RaycastResult>();

            EventSystem.current.RaycastAll(e, results);

            foreach (var result in results)
            {
                if (result.gameObject == gameObject)
                {
                    return result.worldPosition;
                }
            }

            return null;
        }
        
        #endregion
        
        #region Camera Calc
        
        /// <summary>
        /// Each axis is clamped on its own, so a move past one edge still slides along the other
        /// axes.
        /// </summary>
        private void ClampPosition(Vector3 pos)
        {
            camera.transform.localPosition = new Vector3(
                Mathf.Clamp(pos.x, _minClamp.x, _maxClamp.x),
                Mathf.Clamp(pos.y, _minClamp.y, _maxClamp.y),
                Mathf.Clamp(pos.z, _minClamp.z, _maxClamp.z)
            );
        }

        /// <summary>
        /// f runs from 0 at MIN_FOV to 1 at MAX_FOV. At 45, f = 0.5, which gives a box from (-60,
        /// -33, 0) to (60, 33, 0). Vector3.Lerp clamps f, so an out-of-range view only logs the
        /// warning.
        /// </summary>
        private void SetFovFactor()
        {
            if (camera.fieldOfView < MIN_FOV || camera.fieldOfView > MAX_FOV)
            {
                Debug.LogWarning("fieldOfView = " + camera.fieldOfView + " [" + MIN_FOV + ", " + MAX_FOV + "]");
            }
            
            var f = (camera.fieldOfView - MIN_FOV) / (MAX_FOV - MIN_FOV);
            
            _minClamp = Vector3.Lerp(BOUNDS_MIN_FOV.min, BOUNDS_MAX_FOV.min, f);
            _maxClamp = Vector3.Lerp(BOUNDS_MIN_FOV.max, BOUNDS_MAX_FOV.max, f);
        }
        #endregion

        #region Interactions
        
        public void OnPointerClick(PointerEventData eventData)
        {
            // dragging filters out the click that Unity raises when a drag is released.
            if (IsLocked() || IsAnimating() || eventData.dragging)
            {
                return;
            }
            // Passes on the object hit at press time, not at release.
            this.map.ProcessTouch(eventData.pointerPressRaycast.gameObject);
        }
        #endregion
    }
    
}
