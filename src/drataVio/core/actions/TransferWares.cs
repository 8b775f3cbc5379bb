namespace drataVio.core.actions {

    /// <summary>
    /// Moves a building's produced wares into the town's stock.
    /// </summary>
    public sealed class TransferWares : AbstractAction<DefaultResult> {

        public TransferWares(string buildingType) : base("transferWares", HttpMethod.Post) {
            parameters["buildingType"] = buildingType;
        }

    }

}
