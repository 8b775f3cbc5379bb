using System;

namespace drataVio.models {
  /// <summary>
  /// One static Changed event per model type. A handler added while a T is loaded is called at
  /// once; Models raises the event each time an answer from the server carries a new T.
  /// </summary>
  public abstract class ChangeEventSource<T> where T : ChangeEventSource<T> {
    private static Action _changed;
    private static bool _loaded;

    public static event Action Changed {
      add {
        _changed += value;
        if (_loaded) {
          value();
        }
      }
      remove {
        _changed -= value;
      }
    }

    public abstract Models.Types type { get; }

    internal static void Raise() {
      _loaded = true;
      if (_changed != null) {
        _changed();
      }
    }
  }
}
