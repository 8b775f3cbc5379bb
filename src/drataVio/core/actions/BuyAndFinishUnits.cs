using drataVio.models;

namespace drataVio.core.actions {

    /// <summary>
    /// Buys and trains at once the units that fill up a unit class, for coins.
    /// </summary>
    public sealed class BuyAndFinishUnits : AbstractAction<DefaultResult> {

        public BuyAndFinishUnits(ActionButton button, UnitClass unitClass, int amount, int coins) : base("buyAndFinishUnits", HttpMethod.Post, button) {
            parameters["unitClass"] = unitClass.ToString();
            parameters["amount"] = amount;
            parameters["coins"] = coins;
        }

    }

}
