// Stand-in for the Unity engine, not the engine.
namespace UnityEngine.AI
{
	// No navmesh: a path is the straight line to the destination, found at once.
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, stoppingDistance;
		[System.NonSerialized] Vector3 _destination;
		[field: System.NonSerialized] public bool hasPath { get; private set; }
		public bool pathPending => false;
		public Vector3 destination { get => _destination; set => SetDestination(value); }

		public bool SetDestination(Vector3 target)
		{
			if (!isActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
			_destination = target;
			hasPath = true;
			return true;
		}
		public bool Warp(Vector3 pos)
		{
			transform.position = _destination = pos;
			ResetPath();
			return true;
		}
		public void ResetPath() => hasPath = false;
		public void CompleteOffMeshLink() { }
		internal override void EnabledChanged() { if (!enabled) ResetPath(); }

		/// <summary>
		/// Moves straight to the destination at full speed from the first frame and turns at once,
		/// unlike Unity, whose agent follows a navmesh path limited by acceleration and
		/// angularSpeed.
		/// </summary>
		internal override void EngineUpdate()
		{
			if (!hasPath) return;
			var d = _destination - transform.position;
			var dist = d.magnitude;
			if (dist <= stoppingDistance) { ResetPath(); return; }
			var dir = dist > 0 ? d / dist : Vector3.zero;
			var step = speed * Time.deltaTime;
			if (new Vector3(dir.x, 0, dir.z).sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z));
			if (dist - stoppingDistance - step < 1e-3f)
			{
				// arrived: a hair inside the stopping distance, path done
				transform.position = _destination - dir * Mathf.Max(0, stoppingDistance - 1e-3f);
				ResetPath();
				return;
			}
			transform.position += dir * step;
		}
	}
}
