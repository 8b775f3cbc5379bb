using System.Collections.Generic;

namespace drataVio.models.Constants {
  /// <summary>
  /// A unit type's constants (Models.con.units, keyed by type).
  /// </summary>
  public sealed class Unit {
    public string type;
    /// <summary>"battle" or "defense" (UnitClass).</summary>
    public string clazz;
    /// <summary>Costs of training one unit.</summary>
    public Ware costs;
    /// <summary>Seconds of training one unit.</summary>
    public int duration;
    /// <summary>Damage one unit deals to each unit type.</summary>
    public Dictionary<string, int> damage;

    public double GetDuration() {
      return duration;
    }
  }

  public enum BattlePartyType {
    attacker,
    defender
  }

  public sealed class UnitPosition {
  }

  public sealed class BoosterItem {
    /// <summary>Effect name -> bonus in percent.</summary>
    public Dictionary<string, int> effects;
  }
}
