/*
 * Spawns a battle's two parties from the unit prefabs and plays a recorded result on them. Each
 * SetData first destroys the previous units, then places the defenders and, for a full result, the
 * attackers. A single promise chain then runs the attackers in from the entry, plays the shots in
 * order and has the survivors cheer. The two dictionaries, keyed by unit type, hold the spawned
 * units that Shoot looks up and Clear destroys.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.Constants;
using drataVio.scene;
using RSG;
using UnityEngine;

namespace battle {
  /// <summary>
  /// Places the parties' units at their positions, fills the party overlays and plays a battle's
  /// result: the attackers run in, the shots are fired one after another, the survivors cheer.
  /// </summary>
  public abstract class ABattleController : MonoBehaviour {
    /// <summary>
    /// One prefab per unit type, named by the type.
    /// </summary>
    public UnitController[] unitPrefabs;
    public UnitUiController unitUiPrefab;
    public PositionController[] attackerPositions;
    public PositionController[] defenderPositions;
    /// <summary>
    /// Where the attackers come from before they run to their positions.
    /// </summary>
    public Transform attackerEntry;
    public BattlePartyOverlayController attackerOverlay;
    public BattlePartyOverlayController defenderOverlay;
    public float shootTime = 1.5f;

    /// <summary>
    /// One controller per unit type, which carries that type's whole count in its model.
    /// </summary>
    protected readonly Dictionary<string, UnitController> _attackers = new Dictionary<string, UnitController>();
    protected readonly Dictionary<string, UnitController> _defenders = new Dictionary<string, UnitController>();

    public void HideViews() {
      attackerOverlay.SetActive(false);
      defenderOverlay.SetActive(false);
    }

    public void Clear() {
      foreach (var unit in _attackers.Values.Concat(_defenders.Values)) {
        Destroy(unit.gameObject);
      }
      _attackers.Clear();
      _defenders.Clear();
    }

    public ABattleController ShowStart() {
      attackerOverlay.SetActive(false);
      defenderOverlay.SetActive(true);
      return this;
    }

    public ABattleController ShowPlay() {
      attackerOverlay.SetActive(true);
      defenderOverlay.SetActive(true);
      return this;
    }

    /// <summary>
    /// The target's party stands at its positions.
    /// </summary>
    public void SetData(BattleTargetModel target) {
      Clear();
      Place(_defenders, BattlePartyType.defender, target.units, target.positions, defenderPositions);
      // The overlay gets the party's total count: units {trooper: 3, recon: 2} show 5.
      defenderOverlay.SetData(target.profile, target.units.Values.Sum());
    }

    public void SetData(GetBattleInfo.Result result) {
      Clear();
      Place(_defenders, BattlePartyType.defender, result.defenderParty.units, result.defenderParty.positions, defenderPositions);
      Place(_attackers, BattlePartyType.attacker, result.attackerParty.units, result.attackerParty.positions, attackerPositions);
      defenderOverlay.SetData(result.defender, _defenders.Values, result.defenderParty.boosters);
      attackerOverlay.SetData(result.attacker, _attackers.Values, result.attackerParty.boosters);

      IPromise promise = Promise.Resolved();
      foreach (var e in result.attackerParty.positions) {
        var unit = _attackers[e.Key];
        // e.Value indexes attackerPositions, so it must lie within that array.
        var position = attackerPositions[e.Value];
        unit.WarpToPosition(attackerEntry.position);
        // RunToPosition starts inside the loop, so all attackers run together; the chain only
        // waits for each to arrive before the first shot.
        var running = unit.RunToPosition(position);
        promise = promise.Then(() => running);
      }
      foreach (var shot in result.shots) {
        // Each shot starts only when the previous one's promise has resolved.
        promise = promise.Then(() => Shoot(shot));
      }
      promise.Then(() => {
        foreach (var unit in _attackers.Values.Concat(_defenders.Values)) {
          unit.CheerIfAlive();
        }
      }).Done();
    }

    private IPromise Shoot(GetBattleInfo.Shot shot) {
      // The shooter comes from the shot's party and the target from the other; a type missing from
      // either dictionary throws.
      var shooter = (shot.party == BattlePartyType.attacker ? _attackers : _defenders)[shot.unit];
      var target = (shot.party == BattlePartyType.attacker ? _defenders : _attackers)[shot.target];
      return shooter.ShootAt(target, shootTime).Then(() => {
        // The damage lands only after the shot has played, and it is computed with the shooter
        // type's constants.
        target.model.ApplyDamage(Models.con.units[shot.unit], shot.damage);
      });
    }

    protected void Place(Dictionary<string, UnitController> party, BattlePartyType partyType, Dictionary<string, int> units, Dictionary<string, int> positions, PositionController[] partyPositions) {
      foreach (var e in units) {
        // First throws if no prefab is named after the type.
        var unit = Instantiate(unitPrefabs.First(p => p.name == e.Key), transform);
        unit.SetData(new UnitModel(partyType, e.Key, e.Value));
        unit.SetDisplayUi(unitUiPrefab).SetData(unit.model);
        unit.RotateUiToCamera(Controllers.town.GetCamera());
        // positions needs a key for every type in units.
        unit.WarpToPosition(partyPositions[positions[e.Key]]);
        party[e.Key] = unit;
      }
    }
  }
}
