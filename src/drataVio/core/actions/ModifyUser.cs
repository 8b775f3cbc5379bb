namespace drataVio.core.actions {

    /// <summary>
    /// Sets one of the user's fields (e.g. "name").
    /// </summary>
    public sealed class ModifyUser : AbstractAction<DefaultResult> {

        public ModifyUser(ActionButton button, string field, string value) : base("modifyUser", HttpMethod.Post, button) {
            parameters["field"] = field;
            parameters["value"] = value;
        }

    }

}
