using UnityEngine;

namespace scene
{
    /// <summary>
    /// Where a camera goes for a view state, how long it takes to get there, and whether the
    /// player may move it there.
    /// </summary>
    public class CameraState
    {
        public readonly Vector3 position;
        public readonly Quaternion rotation;
        public readonly float fieldOfView;
        public readonly float duration;
        public readonly bool locked;

        public CameraState(Vector3 position, Quaternion rotation, float fieldOfView, float duration, bool locked = false)
        {
            this.position = position;
            this.rotation = rotation;
            this.fieldOfView = fieldOfView;
            this.duration = duration;
            this.locked = locked;
        }
    }
}
