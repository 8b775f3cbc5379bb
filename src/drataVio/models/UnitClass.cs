using System.Linq;

namespace drataVio.models {
  /// <summary>
  /// The user's battle or defense units: counts from the town, the unit to train from the constants.
  /// </summary>
  public sealed class UnitClass {
    public static readonly UnitClass
      BATTLE = new UnitClass("battle", Town.NextEntry.Clazz.unitBattle),
      DEFENSE = new UnitClass("defense", null);

    private readonly string _name;
    private readonly Town.NextEntry.Clazz? _nextClazz;

    private UnitClass(string name, Town.NextEntry.Clazz? nextClazz) {
      _name = name;
      _nextClazz = nextClazz;
    }

    public int GetUnitCount() {
      return Models.town.units[_name];
    }

    public int GetMaxUnitCount() {
      return Models.town.maxUnits[_name];
    }

    /// <summary>
    /// Units in training.
    /// </summary>
    public int GetNextUnitCount() {
      return Models.town.next.Values.Where(e => e.clazz == _nextClazz).Sum(e => e.num);
    }

    /// <summary>
    /// Free places: the maximum less the units and those in training.
    /// </summary>
    public int GetRecruitableUnitCount() {
      return GetMaxUnitCount() - GetUnitCount() - GetNextUnitCount();
    }

    /// <summary>
    /// The first unit type of this class, the one recruited.
    /// </summary>
    public Constants.Unit GetFirstUnit() {
      return Models.con.units.Values.First(u => u.clazz == _name);
    }

    public override string ToString() {
      return _name;
    }
  }
}
