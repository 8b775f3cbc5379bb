namespace drataVio.core.actions {

    /// <summary>
    /// Finishes a running job (Town.next) for coins.
    /// </summary>
    public sealed class FinishNext : AbstractAction<DefaultResult> {

        public FinishNext(ActionButton button, int nextID) : base("finishNext", HttpMethod.Post, button) {
            parameters["nextID"] = nextID;
        }

    }

}
