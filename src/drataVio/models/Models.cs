using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace drataVio.models {
  /// <summary>
  /// The models the server sends, the constants and the texts. Apply takes the models of an
  /// answer, then raises each model's Changed and the listeners whose types meet the update.
  /// </summary>
  public static class Models {
    [Flags]
    public enum Types {
      user = 1,
      town = 2,
      wares = 4,
      all = 8,
      map = 16,
      group = 32
    }

    public static User user;
    public static Town town;
    public static Wares wares;
    public static Map map;
    public static Group group;
    public static All all;
    public static ConstantsData con;
    public static readonly Texts i18n = Texts.Load();

    private static Types _loaded;
    private static readonly List<KeyValuePair<Types, Delegate>> _listeners = new List<KeyValuePair<Types, Delegate>>();

    public static void AddListener(Types types, Action<Types> handler) {
      Add(types, handler);
    }

    public static void AddListener(Types types, Action handler) {
      Add(types, handler);
    }

    public static void RemoveListener(Action<Types> handler) {
      _listeners.RemoveAll(e => e.Value.Equals(handler));
    }

    public static void RemoveListener(Action handler) {
      _listeners.RemoveAll(e => e.Value.Equals(handler));
    }

    private static void Add(Types types, Delegate handler) {
      _listeners.Add(new KeyValuePair<Types, Delegate>(types, handler));
      // Called at once with the types of its own that are loaded.
      if (types.Has(_loaded)) {
        Call(handler, types & _loaded);
      }
    }

    private static void Call(Delegate handler, Types types) {
      var withTypes = handler as Action<Types>;
      if (withTypes != null) {
        withTypes(types);
      } else {
        ((Action) handler)();
      }
    }

    /// <summary>
    /// Sets each model the answer carries (a key per model), then raises the change events.
    /// </summary>
    public static void Apply(JObject models) {
      if (models == null) {
        return;
      }
      Types changed = 0;
      foreach (var p in models.Properties()) {
        switch (p.Name) {
          case "con": con = p.Value.ToObject<ConstantsData>(); break;
          case "user": user = p.Value.ToObject<User>(); changed |= Types.user; break;
          case "town": town = p.Value.ToObject<Town>(); changed |= Types.town; break;
          case "wares": wares = p.Value.ToObject<Wares>(); changed |= Types.wares; break;
          case "map": map = p.Value.ToObject<Map>(); changed |= Types.map; break;
          case "group": group = p.Value.ToObject<Group>(); changed |= Types.group; break;
          case "all": all = p.Value.ToObject<All>(); changed |= Types.all; break;
        }
      }
      _loaded |= changed;

      if (changed.Has(Types.user)) ChangeEventSource<User>.Raise();
      if (changed.Has(Types.town)) ChangeEventSource<Town>.Raise();
      if (changed.Has(Types.wares)) ChangeEventSource<Wares>.Raise();
      if (changed.Has(Types.map)) ChangeEventSource<Map>.Raise();
      if (changed.Has(Types.group)) ChangeEventSource<Group>.Raise();
      if (changed.Has(Types.all)) ChangeEventSource<All>.Raise();

      foreach (var l in _listeners.ToArray()) {
        if (l.Key.Has(changed)) {
          Call(l.Value, l.Key & changed);
        }
      }
    }
  }

  public static class ModelsTypesExtensions {
    /// <summary>
    /// True when any bit of flags is set in t.
    /// </summary>
    public static bool Has(this Models.Types t, Models.Types flags) {
      return (t & flags) != 0;
    }
  }
}
