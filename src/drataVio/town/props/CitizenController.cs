/*
 * Moves one citizen between waypoints on the nav mesh and chooses what it does at each stop. Init
 * warps the agent to its waypoint and starts an endless promise chain: walk to a next waypoint,
 * then NextAction repeatedly picks drunken, idle or another walk. Every wait runs on the owning
 * system's promise timer.
 */
using drataVio.core;

using UnityEngine;
using UnityEngine.AI;

using RSG;

using Animator = UnityEngine.Animator;


namespace drataVio.town.props {
  public class CitizenController : MonoBehaviour {
    public NavMeshAgent navMeshAgent;
    public Animator animator;
    public bool isAdult;

    CitizenSystemController _controller;
    CitizenWayPoint _previousWayPoint;
    CitizenWayPoint _currentWayPoint;

    private static readonly int ANIMATOR_WALK = Animator.StringToHash("walk");
    private static readonly int ANIMATOR_DRUNKEN = Animator.StringToHash("drunken");

    public void Init(CitizenSystemController controller, CitizenWayPoint wayPoint) {
      _controller = controller;

      _previousWayPoint = null;
      _currentWayPoint = wayPoint;
      navMeshAgent.Warp(wayPoint.transform.position);

      WalkToNextWayPoint().Then(NextAction).Done();
    }

    IPromise NextAction() {
      // Draws a float from 0 to the sum of the three chances and tests the bands in order. For
      // example, chances of 1, 1 and 1 give drunken up to 1, idle up to 2, and walk above that. A
      // non-adult rolling in the drunken band idles instead.
      var chance = Random.Range(0, _currentWayPoint.drunkenChance + _currentWayPoint.idleChance + _currentWayPoint.walkChance);
      if (isAdult && chance <= _currentWayPoint.drunkenChance) {
        animator.SetBool(ANIMATOR_WALK, false);
        animator.SetBool(ANIMATOR_DRUNKEN, true);
        return _controller.promiseTimer.WaitFor(5f).Then(() => {
          animator.SetBool(ANIMATOR_DRUNKEN, false);
        }).Then(NextAction);
      }
      if (chance <= _currentWayPoint.drunkenChance + _currentWayPoint.idleChance) {
        animator.SetBool(ANIMATOR_WALK, false);
        return _controller.promiseTimer.WaitFor(5f).Then(NextAction);
      }
      return WalkToNextWayPoint().Then(NextAction);
    }

    IPromise WalkToNextWayPoint() {
      var next = _currentWayPoint.GetNextWayPoint(_previousWayPoint);
      _previousWayPoint = _currentWayPoint;
      _currentWayPoint = next;
      navMeshAgent.SetDestination(next.transform.position);

      // The walk animation starts once the path is computed. Arrival is a squared distance of at
      // most 1.5, and a lost path is requested again.
      return _controller.promiseTimer.WaitUntil(_ => !navMeshAgent.pathPending).Then(() => {
        animator.SetBool(ANIMATOR_WALK, true);
      }).Then(_controller.promiseTimer.WaitUntilFunc(_ => {
        var s = (transform.position - _currentWayPoint.transform.position).sqrMagnitude;
        if (s <= 1.5f) {
          return true;
        }
        if (!navMeshAgent.hasPath && !navMeshAgent.pathPending) {
          navMeshAgent.SetDestination(_currentWayPoint.transform.position);
          animator.SetBool(ANIMATOR_WALK, true);
        }
        return false;
      }));
    }
  }
}
