namespace drataVio.models.types {
  public static class WareTypes {
    /// <summary>
    /// The wares that come from outposts; their buildings have an outpost button.
    /// </summary>
    public static readonly string[] ILLEGAL = { "cattle", "gold", "fur", "wood" };
  }
}
