using drataVio.models;

namespace drataVio.core.actions {

    /// <summary>
    /// Starts a building's upgrade, paying its costs.
    /// </summary>
    public sealed class UpgradeBuilding : AbstractAction<DefaultResult> {

        public UpgradeBuilding(ActionButton button, Town.Building building) : base("upgradeBuilding", HttpMethod.Post, button) {
            parameters["type"] = building.type;
        }

    }

}
