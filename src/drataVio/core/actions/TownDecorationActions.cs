namespace drataVio.core.actions {

    public sealed class ActivateTownDecoration : AbstractAction<DefaultResult> {

        public ActivateTownDecoration(ActionButton button, int decorationID) : base("activateTownDecoration", HttpMethod.Post, button) {
            parameters["decorationID"] = decorationID;
        }

    }

    public sealed class DeactivateTownDecoration : AbstractAction<DefaultResult> {

        public DeactivateTownDecoration(ActionButton button, int decorationID) : base("deactivateTownDecoration", HttpMethod.Post, button) {
            parameters["decorationID"] = decorationID;
        }

    }

    /// <summary>
    /// Buys a decoration at its price (money or coins).
    /// </summary>
    public sealed class BuyTownDecoration : AbstractAction<DefaultResult> {

        public BuyTownDecoration(ActionButton button, int decorationID) : base("buyTownDecoration", HttpMethod.Post, button) {
            parameters["decorationID"] = decorationID;
        }

    }

    /// <summary>
    /// Buys a decoration priced in money, coins paying for the money the town lacks.
    /// </summary>
    public sealed class BuyAndStartTownDecoration : AbstractAction<DefaultResult> {

        public BuyAndStartTownDecoration(ActionButton button, int decorationID, int coins) : base("buyAndStartTownDecoration", HttpMethod.Post, button) {
            parameters["decorationID"] = decorationID;
            parameters["coins"] = coins;
        }

    }

}
