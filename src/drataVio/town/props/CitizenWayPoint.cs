/*
 * A waypoint's links to its following waypoints, plus the action weights that citizens read.
 */
using UnityEngine;


namespace drataVio.town.props {
  public class CitizenWayPoint : MonoBehaviour {
    public CitizenWayPoint[] nextWayPoints;

    public float walkChance = 1f;
    public float drunkenChance;
    public float idleChance;

    /// <summary>
    /// A single link is returned even if it is the previous waypoint. With more links, draws repeat
    /// until one differs from previousWayPoint.
    /// </summary>
    public CitizenWayPoint GetNextWayPoint(CitizenWayPoint previousWayPoint) {
      if (nextWayPoints.Length == 1 ){
        return nextWayPoints[0];
      }
      CitizenWayPoint next;
      do {
        next = GetRandomWayPoint();
      } while (next == previousWayPoint);
      return next;
    }

    CitizenWayPoint GetRandomWayPoint() {
      var randomIndex = Random.Range(0, nextWayPoints.Length );
      return nextWayPoints[randomIndex];
    }
  }
}
