/*
 * Holds the UnitPosition assigned to a place on the battlefield and exposes it read-only as con,
 * with SetData open to overriding.
 */
using drataVio.models.Constants;
using UnityEngine;

namespace battle {
  public class PositionController : MonoBehaviour {
    protected UnitPosition _position;

    public UnitPosition con {
      get {
        return _position;
      }
    }

    public virtual void SetData(UnitPosition position) {
      _position = position;
    }
  }
}
