/*
 * Lists the three states a happening's status can take.
 */
namespace drataVio.models.types {
  public static class Happening {
    public enum Status {
      active,
      warmup,
      cooldown
    }
  }
}
