using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace drataVio.models.Constants {
  /// <summary>
  /// A building type's constants (Models.con.buildings, keyed by type).
  /// </summary>
  public sealed class Building {
    public string type;
    /// <summary>The ware it stores or produces (null for others).</summary>
    public string resource;
    public int maxLevel;
    /// <summary>Other building types and the level each must have before this one is upgraded.</summary>
    public Dictionary<string, int> requirements;

    [JsonIgnore] public Sprite image => global::scene.ResourceHolder.buildingsNamed[type];
    [JsonIgnore] public Sprite icon => global::scene.ResourceHolder.buildingsNamed[type + "Icon"];
  }
}
