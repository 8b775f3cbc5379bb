using System.Collections.Generic;
using UnityEngine;

namespace drataVio.models {
  /// <summary>
  /// The game's constants (Models.con), sent by the server with the models.
  /// </summary>
  public sealed class ConstantsData {
    public sealed class Game {
      public int hofUsersCoinsFirst;
      public int hofUsersCoinsSecond;
      public int hofUsersCoinsThird;
      public int hofUsersCoinsTopTen;
      public int hofGroupsCoinsFirst;
      public int hofGroupsCoinsSecond;
      public int hofGroupsCoinsThird;
      public int hofGroupsCoinsTopTen;
      public int happeningCoinsFirst;
      public int happeningCoinsSecond;
      public int happeningCoinsThird;
      public int happeningCoinsTopTen;
      public int groupHappeningCoinsFirst;
      public int groupHappeningCoinsSecond;
      public int groupHappeningCoinsThird;
      public int groupHappeningCoinsTopTen;
      public double salesBoostFactor;
      public double transportSpeedFactor;
      /// <summary>Money one coin buys (BuyAndStart).</summary>
      public int moneyPerCoin;
      /// <summary>Seconds of waiting one coin saves (BuyAndStart).</summary>
      public int secondsPerCoin;
      /// <summary>Building upgrades that may run at once without paying for a job.</summary>
      public int buildingJobs;
    }

    /// <summary>
    /// Rank point thresholds: ranks[r] is the points for leaving rank r.
    /// </summary>
    public int[] ranks;
    public Game game;
    public Dictionary<int, Constants.Quest> quests;
    public Dictionary<int, Constants.Achievement> achievements;
    public Dictionary<int, Constants.AvatarItem> avatarItems;
    public Dictionary<string, Constants.Building> buildings;
    public Dictionary<string, Constants.Unit> units;
    public Dictionary<string, Constants.BoosterItem> boosterItems;
    public Dictionary<int, Constants.TownDecoration> townDecorations;

    public Sprite GetRankSprite(int rank) {
      return global::scene.ResourceHolder.rankIconsNamed[rank];
    }
  }
}
