using System.Collections.Generic;
using System.Linq;
using drataVio.models;
using drataVio.models.Constants;

namespace battle {
  /// <summary>
  /// The battles fought in the town: the user's defense, and attacks on other towns.
  /// </summary>
  public class TownBattleController : ABattleController {
    /// <summary>
    /// The user's defense units stand at the first defender position.
    /// </summary>
    public void ShowDefense() {
      Clear();
      ShowStart();
      var type = UnitClass.DEFENSE.GetFirstUnit().type;
      Place(_defenders, BattlePartyType.defender, new Dictionary<string, int> { { type, UnitClass.DEFENSE.GetUnitCount() } },
        new Dictionary<string, int> { { type, 0 } }, defenderPositions);
      defenderOverlay.SetData(Models.user, _defenders.Values, Models.user.boosterItems.Where(e => e.Value > 0).Select(e => e.Key).ToArray());
    }
  }
}
