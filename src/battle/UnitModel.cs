/*
 * Holds a unit stack's current and starting counts for one battle side. Every assignment to amount
 * raises AmountChanged with old and new values, including the one in the constructor, before any
 * handler can be attached. ApplyDamage lowers the amount, clamped at zero, then raises DamageEvent
 * with the damage as given, not clamped.
 */
using System;
using drataVio.models.Constants;

namespace battle {

  public class UnitModel {
    public class UnitModelAmountEvent : EventArgs {
      public int oldAmount { get; private set; }
      public int newAmount { get; private set; }

      public int GetDelta() {
        // Positive for a loss: going from 80 to 50 gives 30.
        return oldAmount - newAmount;
      }

      public UnitModelAmountEvent(int oldAmount, int newAmount) {
        this.oldAmount = oldAmount;
        this.newAmount = newAmount;
      }
    }

    private int _amount;

    public event EventHandler<UnitModelAmountEvent> AmountChanged;

    public delegate void ApplyDamageDelegate(Unit origin, int damage);
    public event ApplyDamageDelegate DamageEvent;

    public BattlePartyType partyType { get; private set; }
    public string type { get; private set; }

    public int amount {
      get { return _amount; }
      set {
        int old = _amount;
        _amount = value;
        // Raised even when the value is unchanged, which gives a delta of 0.
        if (AmountChanged != null) {
          AmountChanged.Invoke(this, new UnitModelAmountEvent(old, _amount));
        }
      }
    }

    public int startAmount { get; private set; }

    public UnitModel(BattlePartyType partyType, string type, int amount) {
      this.partyType = partyType;
      this.type = type;
      this.amount = amount;
      startAmount = amount;
    }

    public void ApplyDamage(Unit origin, int damage) {
      // An overkill stops at zero, so the unit still reports a new amount of 0 and dies.
      amount = Math.Max(amount - damage, 0);
      if (DamageEvent != null) {
        DamageEvent(origin, damage);
      }
    }
  }
}
