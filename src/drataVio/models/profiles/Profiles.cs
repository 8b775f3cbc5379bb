/*
 * Profiles shown in the game take a visitor: a view implements IProfileView and passes itself to
 * Accept, and the profile calls back the Visit overload of its own kind, so the view branches
 * between user and non-player profiles without type checks.
 */
using System;
using System.Collections.Generic;
using drataVio.models.types;

namespace drataVio.models.profiles {
  public interface IProfile {
    string name { get; }
    void Accept(IProfileView view);
  }

  public interface IUserProfile : IProfile {
    string image { get; set; }
    int userID { get; set; }
    int rank { get; set; }
    IGroupProfile group { get; set; }
    int groupRank { get; set; }
    int groupID { get; set; }
    string groupImage { get; set; }
  }

  public interface INpcProfile : IProfile {
  }

  /// <summary>
  /// Each profile kind has its own overload, and every view must implement all of them, so a new
  /// kind of profile needs a Visit here and in each view.
  /// </summary>
  public interface IProfileView {
    void Visit(IUserProfile profile);
    void Visit(INpcProfile profile);
  }

  public interface IGroupProfile {
    string name { get; }
    string image { get; }
    void DisplayProfile();
  }

  /// <summary>
  /// Adds the group's happening wins to what a group profile shows.
  /// </summary>
  public interface IGroupProfileable : IGroupProfile {
    int happeningWins { get; }
  }

  /// <summary>
  /// Another user's profile as the server sends it (hall of fame, battles).
  /// </summary>
  public sealed class UserProfile : IUserProfileable {
    public enum FriendStatus {
      none
    }

    public string name { get; set; }
    public string image { get; set; }
    public int userID { get; set; }
    public int rank { get; set; }
    public IGroupProfile group { get; set; }
    public int groupRank { get; set; }
    public int groupID { get; set; }
    public string groupImage { get; set; }
    public Achievement[] latestAchievements { get; set; }
    public FriendStatus friendStatus { get; set; }
    public int iteration { get; set; }
    public int[] townDecorations { get; set; }
    public string[] builtBuildings { get; set; }
    public Dictionary<string, DateTime> townVisits { get; set; }

    public void Accept(IProfileView view) {
      view.Visit(this);
    }
  }

  /// <summary>
  /// A non-player opponent's profile (revenges, events).
  /// </summary>
  public sealed class NpcProfile : INpcProfile {
    public string name { get; set; }

    /// <summary>
    /// Overload resolution picks Visit(INpcProfile) here.
    /// </summary>
    public void Accept(IProfileView view) {
      view.Visit(this);
    }
  }
}
