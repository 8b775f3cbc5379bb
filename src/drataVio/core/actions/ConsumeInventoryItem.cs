using Newtonsoft.Json.Linq;
using Reward = models.types.Reward;

namespace drataVio.core.actions {

    /// <summary>
    /// Uses one charge of an inventory item; the result tells the charges used and what it gave.
    /// </summary>
    public sealed class ConsumeInventoryItem : AbstractAction<ConsumeInventoryItem.Result> {

        public ConsumeInventoryItem(ActionButton button, Reward item, string choice) : base("consumeInventoryItem", HttpMethod.Post, button) {
            parameters["item"] = JObject.FromObject(item);
            parameters["choice"] = choice;
        }

        public sealed class Result : AResult {

            public int deltaCharges;
            public Reward[] received;
            public Reward item;

        }

    }

}
