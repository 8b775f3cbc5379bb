namespace drataVio.core.actions {

    /// <summary>
    /// Wears the items (buying those not owned) for the coins given.
    /// </summary>
    public sealed class SetAvatarItems : AbstractAction<DefaultResult> {

        public SetAvatarItems(ActionButton button, int[] itemIDs, int coins) : base("setAvatarItems", HttpMethod.Post, button) {
            parameters["itemIDs"] = new Newtonsoft.Json.Linq.JArray(itemIDs);
            parameters["coins"] = coins;
        }

    }

}
