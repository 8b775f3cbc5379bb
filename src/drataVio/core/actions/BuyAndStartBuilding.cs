using drataVio.models;

namespace drataVio.core.actions {

    /// <summary>
    /// Starts a building's upgrade, coins paying for what the town lacks.
    /// </summary>
    public sealed class BuyAndStartBuilding : AbstractAction<DefaultResult> {

        public BuyAndStartBuilding(ActionButton button, Town.Building building, int coins) : base("buyAndStartBuilding", HttpMethod.Post, button) {
            parameters["type"] = building.type;
            parameters["coins"] = coins;
        }

    }

}
