using drataVio.models.types;

namespace drataVio.models.Constants {
  /// <summary>
  /// An item an avatar wears in one slot; its id is what the avatar string holds.
  /// </summary>
  public sealed class AvatarItem {
    public int id;
    public Slot slot;
    /// <summary>Position among the items of its slot (the same for matching items of both sexes).</summary>
    public int slotID;
    public types.AvatarItem.Sex sex;
    /// <summary>Coins; 0 is free.</summary>
    public int price;
    /// <summary>Offered in the avatar shop.</summary>
    public bool buyable;

    private bool IsBought() {
      return Models.user.avatarItems.ContainsKey(id);
    }

    public bool IsBuyableOrBought() {
      return buyable || IsBought();
    }

    /// <summary>
    /// An item the user doesn't own yet can be given as a reward.
    /// </summary>
    public bool CanBeAwarded() {
      return !IsBought();
    }

    /// <summary>
    /// The coins the user pays for it: none once bought.
    /// </summary>
    public int GetUserPrice() {
      return IsBought() ? 0 : price;
    }
  }
}
