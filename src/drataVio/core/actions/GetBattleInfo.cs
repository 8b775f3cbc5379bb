using System.Collections.Generic;
using drataVio.models.profiles;

namespace drataVio.core.actions {

    /// <summary>
    /// A battle's details.
    /// </summary>
    public sealed class GetBattleInfo : AbstractAction<GetBattleInfo.Result> {

        public GetBattleInfo(int battleID) : base("getBattleInfo", HttpMethod.Get) {
            parameters["battleID"] = battleID;
        }

        public sealed class Result : AResult {

            public UserProfile attacker;
            public UserProfile defender;
            public Party attackerParty;
            public Party defenderParty;
            /// <summary>The shots in the order they were fired.</summary>
            public Shot[] shots;

        }

        /// <summary>
        /// A party's units (type -> amount), their positions (type -> position) and boosters.
        /// </summary>
        public sealed class Party {
            public Dictionary<string, int> units;
            public Dictionary<string, int> positions;
            public string[] boosters;
        }

        /// <summary>
        /// The party's unit fires at the other party's target unit, dealing the damage.
        /// </summary>
        public sealed class Shot {
            public models.Constants.BattlePartyType party;
            public string unit;
            public string target;
            public int damage;
        }

    }

}
