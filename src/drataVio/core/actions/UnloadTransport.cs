namespace drataVio.core.actions {

    /// <summary>
    /// Moves a transport's load into the town's stock, as much as the storage takes.
    /// </summary>
    public sealed class UnloadTransport : AbstractAction<DefaultResult> {

        public UnloadTransport(string wareType) : base("unloadTransport", HttpMethod.Post) {
            parameters["wareType"] = wareType;
        }

    }

}
