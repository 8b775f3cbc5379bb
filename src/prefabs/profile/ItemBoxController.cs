/*
 * Fills the item grid with a pooled tile for every non-avatar item that is buyable or bought. Each
 * Refresh shows only the tiles that fit the worn avatar's sex and marks bought and worn items.
 * Tiles are created on the first Refresh and reused afterwards.
 */
using drataVio.core;
using drataVio.models;
using drataVio.models.types;
using UnityEngine;
using UnityExtensions = drataVio.core.Extensions;
using System.Linq;
using drataVio.models.Constants;
using AvatarItem = drataVio.models.Constants.AvatarItem;

namespace prefabs.profile {
    public class ItemBoxController : MonoBehaviour {
        public AvatarPageController pageController;
        public AvatarItemController avatarItemPrefab;
        public GameObject avatarItemContainer;

        private void Init() {
            // Tiles are ordered by sex, then slot, then slotID, so each sex's items sit together
            // in the container.
            using (var adder = Pool.Adder(avatarItemPrefab)) {
                var items = Models.con.avatarItems.Values
                    .Where(v => v.slot != Slot.avatar)
                    .Where(v => v.IsBuyableOrBought())
                    .OrderBy(v => v.sex)
                    .ThenBy(v => v.slot)
                    .ThenBy(v => v.slotID);
                foreach (var item in items) {
                    adder.AddTo(avatarItemContainer).Init(pageController, item);
                }
            }
        }

        public void Refresh(System.Collections.Generic.Dictionary<Slot, AvatarItem> actives) {
            // The tiles are built first when the pool holds nothing for this prefab yet.
            if (Pool.Get<AvatarItemController>(avatarItemPrefab) == null) {Init();}
            // The worn avatar decides the sex. actives must contain Slot.avatar, or the indexer
            // throws.
            drataVio.models.types.AvatarItem.Sex userSex = actives[Slot.avatar].sex;
            foreach (var ic in Pool.Get<AvatarItemController>(avatarItemPrefab)) {
                var item = ic.item;
                // Items of the other sex are hidden. Sexless items are shown for everyone.
                if (item.sex != drataVio.models.types.AvatarItem.Sex.none  && item.sex != userSex) {
                    ic.Hide();
                } else  {
                    var bought = Models.user.avatarItems.ContainsKey(item.id);
                    // A tile counts as worn when the active item in its slot has the same id. A
                    // slot with nothing active leaves the tile not worn.
                    var active = actives.TryGetValue(item.slot, out var activeItem) && activeItem.id == item.id;
                    ic.Show(bought, active);
                }
            }
        }
    }
}
