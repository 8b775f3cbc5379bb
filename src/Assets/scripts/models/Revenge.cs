using System.Collections.Generic;
using drataVio.models.profiles;

namespace Assets.scripts.models {
  /// <summary>
  /// A battle lost in defense that can be answered: the opponent and its party.
  /// </summary>
  public sealed class Revenge {
    public int battleID;
    public IProfile opponent;
    public Dictionary<string, int> units;
    public Dictionary<string, int> positions;
    public string skin;
  }
}
