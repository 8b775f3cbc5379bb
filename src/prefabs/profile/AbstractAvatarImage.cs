/*
 * Base component for layered avatar pictures: subclasses turn one id per slot into sprites on five
 * UI images and move those images to per-sex anchored positions. parseAvatarString splits a
 * dot-separated string of integers into those ids. SetAllImages and SetAllPositions then apply
 * them. Each remembers what it applied last, so an unchanged layer or layout is not touched again.
 * The id arrays are read by casting a Slot to int, so a value array must reach every slot index
 * that is used.
 */
using System;
using System.Linq;
using drataVio.core;
using drataVio.models.types;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile {
    public abstract class AbstractAvatarImage : MonoBehaviour {
        public Image avatar;
        public Image clothes;
        public Image head;
        public Image beard;
        public Image badge;

        /// <summary>
        /// The transform is shifted by one unit and straight back, so its net local position does
        /// not change.
        /// </summary>
        void OnEnable() {
            transform.localPosition += Vector3.one;
            transform.localPosition -= Vector3.one;
        }

        /// <summary>
        /// Starts as the empty instance, so the first SetAllPositions call with a preset always
        /// applies. The check below compares references, because the class defines no equality of
        /// its own.
        /// </summary>
        private AvatarItemPositions _prevPositions = AvatarItemPositions.empty;

        /// <summary>
        /// Example: "3.0.12" gives [3, 0, 12]. A part that is not an integer, such as the empty
        /// part after a trailing dot, is rethrown as an ArgumentException that carries the parse
        /// message. A null string fails inside the try and is rethrown the same way.
        /// </summary>
        protected int[] parseAvatarString(string avatarString) {
            int[] values;
            try {
                values = avatarString.Split('.').Select(v => int.Parse(v)).ToArray();
            } catch (Exception e) {
                throw new ArgumentException("avatarString = " + avatarString + " cannot be parsed - " + e.Message);
            }
            // This is only a lower bound: extra components are kept and returned.
            if (values.Length < Slot.ALL_SLOTS.Length) {
                throw new ArgumentException("avatarString = " + avatarString + " doesn't have " + Slot.ALL_SLOTS.Length + " components");
            }
            return values;
        }

        protected void SetAllPositions(AvatarItemPositions positions) {
            if (positions == _prevPositions) {return;}
            avatar.rectTransform.anchoredPosition = positions.avatar;
            clothes.rectTransform.anchoredPosition = positions.clothes;
            head.rectTransform.anchoredPosition = positions.head;
            beard.rectTransform.anchoredPosition = positions.beard;
            badge.rectTransform.anchoredPosition = positions.badge;

            _prevPositions = positions;
        }

        /// <summary>
        /// The -1 entries mean nothing has been shown yet, so the first call sets every layer whose
        /// id differs from -1.
        /// </summary>
        private int[] _prevValues = new[] {-1, -1, -1, -1, -1, -1, -1, -1, -1};
        protected void SetAllImages(int[] values) {
            SetImage(ResourceHolder.avatarItemsNamed, avatar, values[(int) Slot.avatar], _prevValues[(int) Slot.avatar]);
            SetImage(ResourceHolder.avatarItemsNamed, clothes, values[(int) Slot.clothes], _prevValues[(int) Slot.clothes]);
            SetImageOptional(ResourceHolder.avatarItemsNamed, head, values[(int) Slot.head], _prevValues[(int) Slot.head]);
            SetImageOptional(ResourceHolder.avatarItemsNamed, beard, values[(int) Slot.beard], _prevValues[(int) Slot.beard]);
            SetImageOptional(ResourceHolder.avatarItemsNamed, badge, values[(int) Slot.badge], _prevValues[(int) Slot.badge]);

            // Keeps a reference to the caller's array, not a copy. Later changes to that array
            // change what the next call compares against.
            _prevValues = values;
        }

        /// <summary>
        /// Used for required layers. The call is skipped when id equals prevId. Otherwise id must
        /// be positive, or an ArgumentException names the image. SetNativeSize then resizes the
        /// rect to the new sprite.
        /// </summary>
        protected void SetImage(ResourceHolder.Bundle<int, Sprite> bundle, Image image, int id, int prevId) {
            if (id == prevId) {return;}
            if (id <= 0) {throw new ArgumentException("id = " + id + " must be set for image = " + image.name);}
            image.sprite = bundle[id];
            image.SetNativeSize();
        }

        /// <summary>
        /// Used for optional layers. An id of zero or less hides the image instead of failing. With
        /// the default prevId of -1, the call always applies unless id is also -1.
        /// </summary>
        protected void SetImageOptional(ResourceHolder.Bundle<int, Sprite> bundle, Image image, int id, int prevId = -1) {
            if (id == prevId) {return;}
            if (id <= 0) {
                image.SetActive(false);
            } else {
                image.sprite = bundle[id];
                image.SetActive(true);
                image.SetNativeSize();
            }
        }
    }
}
