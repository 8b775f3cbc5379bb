namespace drataVio.core.actions {

    /// <summary>
    /// Sets one of the user's settings ("1" on, "0" off).
    /// </summary>
    public sealed class ModifyUserSystem : AbstractAction<DefaultResult> {

        public ModifyUserSystem(string name, string value) : base("modifyUserSystem", HttpMethod.Post) {
            parameters["name"] = name;
            parameters["value"] = value;
        }

    }

}
