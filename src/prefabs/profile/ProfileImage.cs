/*
 * Draws a profile avatar from the profile's image string, which is parsed into item ids indexed by
 * slot.
 */
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
	public class ProfileImage : AbstractAvatarImage {

		public bool visibleHorse = true;

		public Image horse;

		public void SetData(IUserProfile profile) {
			int[] values = base.parseAvatarString(profile.image);
			// The sex of the item in the avatar slot picks the male or female layout for every
			// other item.
			AvatarItemPositions pos = (Models.con.avatarItems[values[(int)Slot.avatar]].sex == drataVio.models.types.AvatarItem.Sex.male) ? AvatarItemPositions.male : AvatarItemPositions.female;
			// When visibleHorse is off, the horse image is hidden and its sprite is not loaded.
			if (this.visibleHorse) {
				this.horse.rectTransform.anchoredPosition = pos.horse;
				base.SetImage(ResourceHolder.avatarItemsNamed, this.horse, values[(int)Slot.horse], -1);
				this.horse.SetActive(true);
			} else {
				this.horse.SetActive(false);
			}
			base.SetAllPositions(pos);
			base.SetAllImages(values);
		}
	}
}
