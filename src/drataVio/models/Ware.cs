/*
 * Holds one count per resource and lets code read a count by resource name or combine amounts;
 * subtraction and scaling each build a new Ware field by field.
 */
using System;

namespace drataVio.models {
  /// <summary>
  /// An amount of each resource (the town's stock, its maximum, a cost).
  /// </summary>
  public sealed class Ware {
    public int money;
    public int cattle;
    public int gold;
    public int fur;
    public int wood;

    public Ware() { }

    public Ware(int money) {
      this.money = money;
    }

    /// <summary>
    /// Only the five names below are known; any other name, null included, throws ArgumentException
    /// instead of giving zero.
    /// </summary>
    public int this[string ware] {
      get {
        switch (ware) {
          case "money": return money;
          case "cattle": return cattle;
          case "gold": return gold;
          case "fur": return fur;
          case "wood": return wood;
        }
        throw new ArgumentException("ware = " + ware);
      }
    }

    public static Ware operator -(Ware a, Ware b) {
      return new Ware { money = a.money - b.money, cattle = a.cattle - b.cattle, gold = a.gold - b.gold, fur = a.fur - b.fur, wood = a.wood - b.wood };
    }

    public static Ware operator *(Ware a, int n) {
      return new Ware { money = a.money * n, cattle = a.cattle * n, gold = a.gold * n, fur = a.fur * n, wood = a.wood * n };
    }
  }
}
