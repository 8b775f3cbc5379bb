/*
 * Moves a camera from wherever it is to a target state by interpolating position, rotation and
 * field of view each frame, then clears the target and raises OnCameraReady. SetState may be
 * called mid-move, and the new move restarts from the current pose.
 */
using System;
using UnityEngine;

namespace scene
{
    /// <summary>
    /// A view's camera: SetState moves it to a camera state over the state's duration, then
    /// raises OnCameraReady.
    /// </summary>
    public abstract class ACameraController : MonoBehaviour
    {
        public Camera camera;

        public event Action<ACameraController> OnCameraReady;

        private CameraState _target;
        private Vector3 _fromPosition;
        private Quaternion _fromRotation;
        private float _fromFieldOfView;
        private float _elapsed;
        private bool _locked;

        public bool IsLocked()
        {
            return _locked;
        }

        public bool IsAnimating()
        {
            return _target != null;
        }

        public void SetState(CameraState state)
        {
            _target = state;
            // The lock flag stays set after the move ends, until the next SetState replaces it.
            _locked = state.locked;
            _elapsed = 0;
            // Starting from the camera's present pose lets a new state interrupt a running move
            // without a jump.
            _fromPosition = camera.transform.localPosition;
            _fromRotation = camera.transform.localRotation;
            _fromFieldOfView = camera.fieldOfView;
        }

        /// <summary>
        /// Leaves the named layers out of what the camera draws; UnignoreLayers takes them back in.
        /// </summary>
        public void IgnoreLayers(params string[] layers)
        {
            camera.cullingMask &= ~LayerMask.GetMask(layers);
        }

        public void UnignoreLayers(params string[] layers)
        {
            camera.cullingMask |= LayerMask.GetMask(layers);
        }

        protected void Update()
        {
            if (_target == null)
            {
                return;
            }
            _elapsed += Time.deltaTime;
            // For a 0.5 s move, 0.2 s in gives t = 0.4; a duration of 0 or less reaches the target
            // in a single frame.
            var t = _target.duration > 0 ? Mathf.Clamp01(_elapsed / _target.duration) : 1;
            camera.transform.localPosition = Vector3.Lerp(_fromPosition, _target.position, t);
            camera.transform.localRotation = Quaternion.Slerp(_fromRotation, _target.rotation, t);
            camera.fieldOfView = Mathf.Lerp(_fromFieldOfView, _target.fieldOfView, t);
            if (t >= 1)
            {
                // The target is cleared before the event fires, so a listener that calls SetState
                // starts a new move that is not wiped afterwards.
                _target = null;
                if (OnCameraReady != null)
                {
                    OnCameraReady(this);
                }
            }
        }
    }

    public abstract class ATownCameraController : ACameraController
    {
    }
}
