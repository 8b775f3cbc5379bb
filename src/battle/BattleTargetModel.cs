/*
 * Describes a battle opponent: sector, profile, unit counts, unit positions and skin, all
 * read-only from outside. It is built either from explicit values, with originalBattleID set to 0,
 * or from a Revenge, which sets the sector to 501 and keeps that revenge's battle ID.
 */
using System.Collections.Generic;
using Assets.scripts.models;
using drataVio.models.profiles;

namespace battle {
  public sealed class BattleTargetModel {
    public int sectorID { get; private set; }
    public IProfile profile { get; private set; }
    public Dictionary<string, int> units { get; private set; }
    public Dictionary<string, int> positions { get; private set; }
    public string skin { get; private set; }
    public int originalBattleID { get; private set; }
    
    public BattleTargetModel(int sectorID, IProfile profile, Dictionary<string, int> units, Dictionary<string, int> positions, string skin) {
      originalBattleID = 0;
      this.sectorID = sectorID;
      this.profile = profile;
      // Units and positions keep the references passed in, so later changes made through the
      // caller's dictionaries show here.
      this.units = units;
      this.skin = skin;
      this.positions = positions;
    }

    public BattleTargetModel(Revenge revenge) {
      sectorID = 501;
      originalBattleID = revenge.battleID;
      profile = revenge.opponent;
      units = revenge.units;
      positions = revenge.positions;
      skin = revenge.skin;
    }

    public override string ToString() {
      // Only sector and profile appear in the text; units and positions are left out.
      return "battleTargetModel(" + sectorID + ", " + profile + ")";
    }
  }
}
