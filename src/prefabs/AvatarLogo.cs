/*
 * Draws an avatar as a logo from an encoded avatar string. The string is parsed into per-slot
 * image ids, and the avatar item's sex picks the male or female logo layout. The background, the
 * shared avatar layers and the optional stars and frame are then filled in that order.
 */
using drataVio;
using drataVio.models;
using drataVio.models.types;
using prefabs.profile;
using UnityEngine;
using UnityEngine.UI;
using Sprite = UnityEngine.Sprite;

namespace prefabs
{
    public class AvatarLogo : AbstractAvatarImage
    {
        public Image bg;
        public Image stars;
        public Image frame;

        public void SetData(string valueString)
        {
            var imageIds = parseAvatarString(valueString);
            var avatarItem = Models.con.avatarItems[imageIds[(int)Slot.avatar]];
            // Any sex other than male falls back to the female logo positions.
            var positions = avatarItem.sex == drataVio.models.types.AvatarItem.Sex.male ? AvatarItemPositions.logoMale : AvatarItemPositions.logoFemale;
            SetAllPositions(positions);

            SetImage(scene.ResourceHolder.avatarBgNamed, bg, imageIds[(int)Slot.bg], -1);
            SetAllImages(imageIds);
            SetImageOptional(scene.ResourceHolder.avatarStarsNamed, stars, imageIds[(int)Slot.stars]);
            SetImageOptional(scene.ResourceHolder.avatarFrameNamed, frame, imageIds[(int)Slot.frame]);
        }
    }
}
