/*
 * Models.Apply replaces this from the answer's "group" key and then raises its change event; as an
 * IGroupProfileable it gives name, image and happening wins to profile views.
 */
using System.Collections.Generic;
using drataVio.models.profiles;
using prefabs;

namespace drataVio.models {
  /// <summary>
  /// The user's group; groupID 0 when the user has none.
  /// </summary>
  public sealed class Group : ChangeEventSource<Group>, IGroupProfileable {
    public sealed class Member {
      public int groupRank;
      public string image { get; set; }
    }

    public override Models.Types type => Models.Types.group;

    public int groupID;
    public string name { get; set; }
    public string image { get; set; }
    public int happeningWins { get; set; }
    /// <summary>By userID.</summary>
    public Dictionary<int, Member> members;

    /// <summary>
    /// Opens the scene's group page, hiding the fullscreen page shown before it.
    /// </summary>
    public void DisplayProfile() {
      Fullscreen.Show<prefabs.group.GroupPageController>();
    }
  }
}
