/*
 * Shows a group's logo and, when requested, turns it into a button that plays a sound and opens
 * the group's profile. Awake requires a button, scales the logo to its parent and applies the
 * shared colour set. SetData clears earlier click handlers before each rebind, so a reused logo
 * does not open a previous profile.
 */
using drataVio.core;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class GroupLogo : MonoBehaviour
    {
        public SimpleLogo simpleLogo;
        public Button button;
        private bool _profileLink = true;

        void Awake()
        {
            if (!button)
            {
                throw new System.InvalidOperationException("no button for GroupLogo = " + gameObject.GetPath());
            }

            Logo.ScaleToParent(transform, simpleLogo.transform);
            button.colors = scene.ui.UiController.DEFAULT_COLORS;
        }

        public void SetData(IGroupProfile profile, bool profileLink = true)
        {
            button.onClick.RemoveAllListeners();

            _profileLink = profileLink;
            simpleLogo.SetData(profile.image);
            button.onClick.RemoveAllListeners();

            if (_profileLink)
            {
                button.onClick.AddListener(() =>
                {
                    scene.audio.Sound.WINDOW_OPEN.Play();
                    profile.DisplayProfile();
                });

                button.interactable = true;
                button.transition = Selectable.Transition.ColorTint;
                button.targetGraphic = simpleLogo.backgroundImage;
            }
            else
            {
                button.interactable = false;
                button.transition = Selectable.Transition.None;
            }
        }
    }
}
