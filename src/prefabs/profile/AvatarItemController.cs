/*
 * One tile in the item grid. It shows an item's icon, a border colour and background that mark
 * whether the item is bought, and an icon marking whether it is worn. Init binds the tile to its
 * page controller and item. Show and Hide are then called on each refresh, and a click asks the
 * page controller to select the item.
 */
using drataVio.core;
using drataVio.models;
using drataVio.models.Constants;
using drataVio.models.types;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using UnityExtensions = drataVio.core.Extensions;
using Color = UnityEngine.Color;
using AvatarItem = drataVio.models.Constants.AvatarItem;

namespace prefabs.profile {
    public class AvatarItemController : MonoBehaviour {
        private static readonly Color boughtColor = new Color32(0x01, 0xad, 0xef, 0xFF);
        private static readonly Color defaultColor = new Color32(0x00, 0x00, 0x00, 0xFF);
        public Sprite boughtSprite;
        public Sprite buyableSprite;
        
        public Image bg;
        public Image icon;
        public Image border;
        public Image activeIcon;
        
        private AvatarPageController _pageController;
        private AvatarItem _item;
        /// <summary>
        /// These flags are cached so Show only touches the border colour and worn icon when a flag
        /// changes. Because both start false, a first Show(false, false) leaves the prefab's own
        /// border and icon state as it is.
        /// </summary>
        private bool _bought;
        private bool _active;

        public void Init(AvatarPageController pageController, AvatarItem item) {
            _pageController = pageController;
            _item = item;
            icon.sprite = ResourceHolder.avatarIconsNamed[item.id];
        }

        public void Hide() {
            // Checked first, so repeated hides skip SetActive.
            if (gameObject.activeSelf) {
                gameObject.SetActive(false);
            }
        }

        public void Show(bool bought, bool active) {
            if (bought != _bought) {
                _bought = bought;
                border.color = _bought ? boughtColor : defaultColor;
            }
            if (active != _active) {
                _active = active;
                activeIcon.SetActive(_active);
            }
            if (!gameObject.activeSelf) {
                gameObject.SetActive(true);
            }
            // The background sprite is set on every Show, unlike the cached border and icon.
            bg.sprite = bought ? boughtSprite : buyableSprite;
        }

        public AvatarItem item {
            get { return _item; }
        }

        public void OnClick() {
            Sound.BUTTON.Play();
            _pageController.SelectItem(_item);
        }
    }
}
