/*
 * One cart row for one slot. It shows the item's icon and, when the item costs the user something,
 * its price. SetItem reports whether anything changed. A null item clears and hides the row, and
 * an item with the same id counts as no change.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.Constants;
using drataVio.models.types;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using UnityExtensions = drataVio.core.Extensions;
using AvatarItem = drataVio.models.Constants.AvatarItem;

namespace prefabs.profile {
    public class CartItemController : MonoBehaviour {
        public Image icon;
        public Text coinValue;
        public Image coinIcon;

        private AvatarPageController _pageController;
        private AvatarItem _item;

        public void Init(AvatarPageController pageController) {
            _pageController = pageController;
            _item = null;
        }
        
        /// <summary>
        /// Example: with item 7 shown, SetItem(item 7) returns false without redrawing.
        /// SetItem(null) then hides the row and returns true, and a second SetItem(null) returns
        /// false.
        /// </summary>
        public bool SetItem(AvatarItem item) {
            if (item == null) {
                if (_item == null) {return false;}

                _item = null;
                gameObject.SetActive(false);
            } else {
                if (_item != null && _item.id == item.id) {return false;}
                
                _item = item;
                icon.sprite = ResourceHolder.avatarIconsNamed[item.id];
                // A price of 0 or less hides both coin widgets. Otherwise the price is shown with
                // group separators, for example 12500 as 12,500 in an English culture.
                int cost = item.GetUserPrice();
                if (cost > 0) {
                    coinIcon.SetActive(true);
                    coinValue.SetActive(true);
                    coinValue.text = cost.ToString("N0");
                } else {
                    coinIcon.SetActive(false);
                    coinValue.SetActive(false);
                }
                gameObject.SetActive(true);
            }
            return true;
        }

        public void OnRemoveClick() {
            Sound.BUTTON.Play();
            // Passes the stored item, which is null while the row is cleared.
            _pageController.DeactivateItem(_item);
        }
    }
}
