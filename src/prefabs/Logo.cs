/*
 * Picks which of two logo views a profile shows. User profiles show the avatar built from the
 * profile's image, NPC profiles show a fixed logo named npc, and group profiles show the simple
 * logo named by their image. Each SetData hides the other view first.
 */
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// A profile's logo: the avatar for users, the simple logo for groups and NPCs.
    /// </summary>
    public class Logo : MonoBehaviour
    {
        public AvatarLogo avatarLogo;
        public SimpleLogo simpleLogo;

        public void SetData(IUserProfile profile, bool profileLink)
        {
            simpleLogo.SetActive(false);
            avatarLogo.SetActive(true);
            avatarLogo.SetData(profile.image);
        }

        public void SetData(INpcProfile profile, bool profileLink)
        {
            ShowSimple("npc");
        }

        public void SetData(IGroupProfile profile, bool profileLink)
        {
            ShowSimple(profile.image);
        }

        private void ShowSimple(string image)
        {
            avatarLogo.SetActive(false);
            simpleLogo.SetActive(true);
            simpleLogo.SetData(image);
        }

        /// <summary>
        /// Gives the child its parent's size.
        /// </summary>
        public static void ScaleToParent(Transform parent, Transform child)
        {
            var parentRect = parent as RectTransform;
            var childRect = child as RectTransform;
            if (parentRect && childRect)
            {
                // Copies sizeDelta only when both transforms are RectTransforms; for plain
                // Transforms nothing changes.
                childRect.sizeDelta = parentRect.sizeDelta;
            }
        }
    }

    public class SimpleLogo : MonoBehaviour
    {
        public Image image;
        public Image backgroundImage;

        public void SetData(string image)
        {
            // Looks the sprite up by name in the logos bundle, which loads it from Resources under
            // logos/ on first use.
            this.image.sprite = scene.ResourceHolder.logosNamed[image];
        }
    }
}
