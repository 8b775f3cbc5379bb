/*
 * Keeps one cart row per slot, created in Awake in Slot.SORTED_SLOTS order and bound to the page
 * controller. Each Refresh fills these rows from a slot-to-item map.
 */
using System.Collections.Generic;
using drataVio.core;
using drataVio.models.types;
using UnityEngine;
using UnityExtensions = drataVio.core.Extensions;
using drataVio.models.Constants;
using AvatarItem = drataVio.models.Constants.AvatarItem;

namespace prefabs.profile {
    public class CartItemListController : MonoBehaviour {
        public AvatarPageController pageController;
        public CartItemController cartItemPrefab;
        
        private readonly Dictionary<Slot, CartItemController> _items = new Dictionary<Slot, CartItemController>(Slot.SORTED_SLOTS.Length);

        void Awake() {
            foreach (Slot slot in Slot.SORTED_SLOTS) {
                var cartItem = UnityExtensions.AddInstance<CartItemController>(gameObject, cartItemPrefab);
                cartItem.Init(pageController);
                _items.Add(slot, cartItem);
            }
        }

        public void Refresh(Dictionary<Slot, AvatarItem> newItems) {
            // Rows are updated while the container is inactive. It is always reactivated
            // afterwards, even if it was inactive before the call.
            gameObject.SetActive(false);
            AvatarItem item;
            foreach (KeyValuePair<Slot, CartItemController> pair in _items) {
                // TryGetValue sets item to null for a missing slot, so every slot absent from
                // newItems clears its row.
                newItems.TryGetValue(pair.Key, out item);
                pair.Value.SetItem(item);
            }
            gameObject.SetActive(true);
        }
    }
}
