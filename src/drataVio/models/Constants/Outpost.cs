using System.Collections.Generic;

namespace drataVio.models.Constants {
  public static class Outpost {
    /// <summary>
    /// The storage building ("shop") of each ware that comes from an outpost, by its ware type.
    /// </summary>
    public static readonly IDictionary<string, string> SHOP_TO_WARETYPE = new Dictionary<string, string> {
      { "cattle", "cattle" },
      { "gold", "gold" },
      { "fur", "fur" },
      { "wood", "wood" }
    };
  }
}
