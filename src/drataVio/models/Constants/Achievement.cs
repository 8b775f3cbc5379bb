/*
 * Achievement constants; the title and description are looked up in i18n by acvID, with the stage,
 * formatted N0, as the parameter.
 */
namespace drataVio.models.Constants {
  public sealed class Achievement {
    public int acvID;
    /// <summary>"user" for the user's own achievements.</summary>
    public string clazz;
    public int maxStage;

    public string GetTitle(int stage) {
      return Models.i18n.Get("achievement." + acvID + ".title", "stage", stage.ToString("N0"));
    }

    public string GetDescription(int stage) {
      return Models.i18n.Get("achievement." + acvID + ".text", "stage", stage.ToString("N0"));
    }
  }
}
