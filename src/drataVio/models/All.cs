/*
 * Holds the game-wide model: trade prices, group-war timing, and the current solo and group
 * events. It derives from ChangeEventSource<All>, so change notifications carry old and new All
 * instances.
 */
using System;
using System.Collections.Generic;

using drataVio.core;
using drataVio.models.types;


namespace drataVio.models {
  public sealed class All : ChangeEventSource<All> {
    public sealed class Happening {
      public int id;
      public string type;
      public types.Happening.Status status;
      public DateTime dtEnd;

      public bool IsActive() {
        return status == types.Happening.Status.active;
      }

      public bool IsWarmup() {
        return status == types.Happening.Status.warmup;
      }
      public bool IsCooldown() {
        return status == types.Happening.Status.cooldown;
      }
    }

    public sealed class GroupWarSchedule {
      public DateTime dt;
      public bool soon;
    }

    public override Models.Types type {
      get {
        return Models.Types.all;
      }
    }
    public Dictionary<string, double> tradePrices;
    public DateTime? nextGroupWar;

    public GroupWarSchedule groupWarSchedule;

    public Happening happening;
    public Happening groupHappening;

    /// <summary>
    /// Multiplies the stored price by the user's sales boost, then rounds by resource: fur to two
    /// decimals, gold and wood to one, cattle to none. For example, fur 1.5 with boost 1.2 gives
    /// "1.80". Any other name throws ArgumentException, and a listed name missing from tradePrices
    /// throws KeyNotFoundException.
    /// </summary>
    public string FormatTradePrice(string resource) {
      var boost = Models.user.GetSalesBoostFactor();
      switch (resource) {
      case "fur":
        return (tradePrices["fur"] * boost).ToString("N2");
      case "gold":
        return (tradePrices["gold"] * boost).ToString("N1");
      case "wood":
        return (tradePrices["wood"] * boost).ToString("N1");
      case "cattle":
        return (tradePrices["cattle"] * boost).ToString("N0");
      }
      throw new ArgumentException("resource = " + resource);
    }
  }
}
