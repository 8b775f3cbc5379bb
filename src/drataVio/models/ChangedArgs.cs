/*
 * Event arguments that carry the previous and current instances of a self-typed change-event
 * source, readable through Old and Now.
 */
using System;


namespace drataVio.models {
  public class ChangedArgs<T> : EventArgs where T : ChangeEventSource<T> {
    private T _old;
    private T _now;

    public ChangedArgs(T old, T now) {
      _old = old;
      _now = now;
    }

    public T Old {
      get {
        return _old;
      }
    }

    public T Now {
      get {
        return _now;
      }
    }
  }
}
