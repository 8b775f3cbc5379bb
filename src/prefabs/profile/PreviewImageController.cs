/*
 * Draws a full avatar preview, including a horse layer, from a slot-to-item map. It picks the male
 * or female positions from the sex of the avatar item.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.models;
using drataVio.models.Constants;
using drataVio.models.types;
using scene;
using AvatarItem = drataVio.models.Constants.AvatarItem;

namespace prefabs.profile {
    public class PreviewImageController : AbstractAvatarImage {
        public UnityEngine.UI.Image horse;

        public void SetData(Dictionary<Slot, AvatarItem> actives) {
            // Each slot in Slot.ALL_SLOTS becomes its item id, or 0 when the slot is empty. The
            // avatar and horse slots must be filled, because SetImage rejects an id of 0.
            int[] values = Slot.ALL_SLOTS.Select(v => actives.TryGetValue(v, out AvatarItem ai) ? ai.id : 0).ToArray();
            AvatarItemPositions positions = Models.con.avatarItems[values[(int) Slot.avatar]].sex == drataVio.models.types.AvatarItem.Sex.male
                ? AvatarItemPositions.male
                : AvatarItemPositions.female;

            horse.rectTransform.anchoredPosition = positions.horse;
            // A prevId of -1 reloads the horse sprite on every call, unlike the cached layers in
            // SetAllImages.
            SetImage(ResourceHolder.avatarItemsNamed, horse, values[(int) Slot.horse], -1);

            SetAllPositions(positions);
            SetAllImages(values);
        }
    }
}
