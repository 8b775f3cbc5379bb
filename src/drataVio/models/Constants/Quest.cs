/*
 * Quest constants, holding only the quest's numeric ID.
 */
namespace drataVio.models.Constants {
  public sealed class Quest {
    public int questID;
  }
}
