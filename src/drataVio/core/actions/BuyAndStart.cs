using System;
using drataVio.models;

namespace drataVio.core.actions {
    /// <summary>
    /// Coin prices for what the user lacks: missing money, or time to wait.
    /// </summary>
    public static class BuyAndStart {
        /// <summary>
        /// Coins for the money of cost that the town lacks (costs are paid in money), rounded up;
        /// 0 when the town has enough.
        /// </summary>
        public static int GetCoinsForCost(Ware cost) {
            var missing = cost.money - Models.town.wares.money;
            if (missing <= 0) {
                return 0;
            }
            return (int) Math.Ceiling((double) missing / Models.con.game.moneyPerCoin);
        }

        /// <summary>
        /// Coins to skip that many seconds, rounded up; 0 for no time.
        /// </summary>
        public static int GetCoinsForTime(double seconds) {
            if (seconds <= 0) {
                return 0;
            }
            return (int) Math.Ceiling(seconds / Models.con.game.secondsPerCoin);
        }
    }
}
