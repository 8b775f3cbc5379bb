/*
 * Starts each citizen on a different random waypoint and advances, every frame, the promise timer
 * the citizens wait on.
 */
using System.Collections.Generic;

using UnityEngine;

using RSG;


namespace drataVio.town.props {
  public class CitizenSystemController : MonoBehaviour {
    public IPromiseTimer promiseTimer = new PromiseTimer();

    public CitizenController[] citizens;
    public CitizenWayPoint[] wayPoints;

    void Start() {
      var list = new List<CitizenWayPoint>(wayPoints);
      foreach (var citizen in citizens) {
        // Picked waypoints are removed from the list, so wayPoints needs at least as many entries
        // as there are citizens.
        var randomId = Random.Range(0, list.Count);
        citizen.Init(this, list[randomId]);
        list.RemoveAt(randomId);
      }
    }

    void Update() {
      promiseTimer.Update(Time.deltaTime);
    }
  }
}
