/*
 * Moves a rigidbody around the Waypoints in a loop, beginning at index curWaypoint and wrapping
 * back to 0 after the last one. The velocity is set once per waypoint at the given Speed.
 */
using UnityEngine;

namespace drataVio.town
{
    //Movimiento personaje
    public class Walk : MonoBehaviour
    {
        public Transform[] Waypoints;
        public float Speed;
        public int curWaypoint;

        private Rigidbody _rigidBody;
        
        private int _waypoint;
        private Vector3 _target;

        private void Start()
        {
            _rigidBody = GetComponent<Rigidbody>();            

            _waypoint = curWaypoint; 
            // curWaypoint must be a valid index into Waypoints, or this throws.
            NextWaypoint();
        }

        private void NextWaypoint()
        {
            _target = Waypoints[_waypoint].position;
            // The direction is normalized, so the speed is Speed no matter how far away the
            // waypoint is.
            Vector3 velocity = (_target - transform.position);
            _rigidBody.velocity = velocity.normalized * Speed;
            transform.LookAt(_target);
        }

        private void Update()
        {
            // A waypoint counts as reached within 1 unit, since a squared distance below 1 means a
            // distance below 1.
            if ((_target - transform.position).sqrMagnitude < 1f)
            {
                _waypoint++;
                if (_waypoint >= Waypoints.Length)
                {
                    _waypoint = 0;
                }

                NextWaypoint();
            }
        }
    }
}
