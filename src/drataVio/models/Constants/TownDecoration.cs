namespace drataVio.models.Constants {
  public sealed class TownDecoration {
    public int id;
    /// <summary>-1 when not for sale.</summary>
    public int price;
    public int position;
    /// <summary>"money" or "coin".</summary>
    public string currency;

    public string GetName() {
      return Models.i18n.Get("townDecoration." + id);
    }
  }
}
