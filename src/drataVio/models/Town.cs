using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core.actions;

namespace drataVio.models {
  /// <summary>
  /// The user's town: buildings, wares, running jobs (next), units and energy.
  /// </summary>
  public sealed class Town : ChangeEventSource<Town> {
    public sealed class Building {
      public string type;
      public int level;
      /// <summary>The most produced wares the building holds.</summary>
      public int maxWares;
      public Ware upgradeCosts;
      /// <summary>Seconds the next upgrade takes.</summary>
      public int upgradeDuration;
      public float primaryEffect;

      /// <summary>The wares produced and not yet collected (the Wares model holds them).</summary>
      public int wares {
        get {
          int count;
          return Models.wares.buildings.TryGetValue(type, out count) ? count : 0;
        }
      }

      public Constants.Building GetCon() {
        return Models.con.buildings[type];
      }

      public string GetName() {
        return Models.i18n.Get("building." + type);
      }

      /// <summary>
      /// The running upgrade of this building, null when none.
      /// </summary>
      public NextEntry GetNext() {
        return Models.town.next.Values.FirstOrDefault(e => e.clazz == NextEntry.Clazz.building && e.type == type);
      }
    }

    /// <summary>
    /// A running job: a building upgrade or units in training.
    /// </summary>
    public sealed class NextEntry {
      public enum Clazz {
        building,
        unitBattle
      }

      public int nextID;
      public Clazz clazz;
      /// <summary>The building type, or the unit type.</summary>
      public string type;
      public int num;
      public DateTime dtStart;
      public DateTime dtEnd;

      /// <summary>
      /// Coins to finish it now.
      /// </summary>
      public int GetCompletionCoins() {
        return BuyAndStart.GetCoinsForTime((dtEnd - App.ServerNow).TotalSeconds);
      }
    }

    public enum FailureReason {
      None,
      Upgrading,
      Outpost,
      Requirements,
      MaxLevel
    }

    public override Models.Types type => Models.Types.town;

    public Dictionary<string, Building> buildings;
    public Dictionary<int, NextEntry> next;
    public Ware wares;
    public Ware maxWares;
    public Dictionary<string, int> maxProduction;
    /// <summary>Units by UnitClass name ("battle", "defense").</summary>
    public Dictionary<string, int> units;
    public Dictionary<string, int> maxUnits;
    public int trainingPointsSpent;
    public int trainingPointsTotal;
    public int energyProduction;
    public int energyConsumption;

    /// <summary>
    /// Produced energy over the energy the buildings use, at most 1.
    /// </summary>
    public float GetEnergyLevel() {
      if (energyConsumption <= 0) {
        return 1f;
      }
      return Math.Min(1f, (float) energyProduction / energyConsumption);
    }

    public bool IsStorageFull(string resource) {
      return wares[resource] >= maxWares[resource];
    }

    public static void ShowStorageFull(string resource) {
      Dialog.Ok(Models.i18n.Get("storageFull.title"), Models.i18n.Get("storageFull.text", "resource", Models.i18n.Get(resource)));
    }

    /// <summary>
    /// The running job of that kind that ends first, null when none.
    /// </summary>
    public NextEntry GetNext(NextEntry.Clazz clazz) {
      return next.Values.Where(e => e.clazz == clazz).OrderBy(e => e.dtEnd).FirstOrDefault();
    }

    public FailureReason MayUpgrade(Building building) {
      if (building.GetNext() != null) {
        return FailureReason.Upgrading;
      }
      if (building.level >= building.GetCon().maxLevel) {
        return FailureReason.MaxLevel;
      }
      // A ware from an outpost needs the outpost (its transport) on the map first.
      string wareType;
      if (Constants.Outpost.SHOP_TO_WARETYPE.TryGetValue(building.type, out wareType) && !Models.map.transports.ContainsKey(wareType)) {
        return FailureReason.Outpost;
      }
      if (GetMissingRequirements(building).Any()) {
        return FailureReason.Requirements;
      }
      return FailureReason.None;
    }

    public string GetRequirementText(Building building) {
      return string.Join("\n", GetMissingRequirements(building).Select(e =>
        Models.i18n.Get("requirement", "building", buildings[e.Key].GetName(), "level", e.Value.ToString("N0"))));
    }

    private IEnumerable<KeyValuePair<string, int>> GetMissingRequirements(Building building) {
      var requirements = building.GetCon().requirements;
      if (requirements == null) {
        return Enumerable.Empty<KeyValuePair<string, int>>();
      }
      return requirements.Where(e => buildings[e.Key].level < e.Value);
    }

    /// <summary>
    /// Coins for a free building job: with every job busy, the coins that finish the one that
    /// ends first; otherwise none.
    /// </summary>
    public int GetJobCoins() {
      if (next.Values.Count(e => e.clazz == NextEntry.Clazz.building) < Models.con.game.buildingJobs) {
        return 0;
      }
      return GetNext(NextEntry.Clazz.building).GetCompletionCoins();
    }
  }
}
