/*
 * Lets the player step through every base avatar item and save one, carrying the current clothing
 * choice over to the other sex. Awake builds the ordered avatar list. SetData must run before the
 * arrows are used, because it sets the current index and the two per-sex item maps.
 * UpdateAvatarPreview and OnAvatarChangeClick merge one of those maps with the chosen avatar. The
 * first sends the result to the page controller's preview image. The second saves it through
 * SetAvatarItems and then passes it to the page controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.Constants;
using drataVio.models.types;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using AvatarItem = drataVio.models.Constants.AvatarItem;

namespace prefabs.profile {
    public class AvatarChangeController : MonoBehaviour {
        public AvatarPageController controller;
        public Button saveButton;

        private AvatarItem[] _allAvatars;
        private int _currentIndex;

        private Dictionary<Slot, AvatarItem> _maleItems;
        private Dictionary<Slot, AvatarItem> _femaleItems;

        void Awake() {
            // Sorted by sex, then slotID, so the arrows step through one sex's avatars before the
            // other's.
            _allAvatars = Models.con.avatarItems.Values
                .Where(v => v.slot == Slot.avatar)
                .OrderBy(v => v.sex)
                .ThenBy(v => v.slotID)
                .ToArray();
        }

        public void SetData(Dictionary<Slot, AvatarItem> actives) {
            AvatarItem activeAvatar = actives[Slot.avatar];

            // SetData can arrive before Awake has run, so the list is built on demand.
            if (_allAvatars == null) {Awake();}

            // If the active avatar is not in the list, this is -1. The next arrow click still
            // lands on a valid index: next gives 0, and previous wraps to the last entry.
            _currentIndex = Array.FindIndex(_allAvatars, v => v.id == activeAvatar.id);

            // The non-avatar items the player wears now, kept for the current avatar's sex.
            Dictionary<Slot, AvatarItem> others = actives
                .Where(e => e.Value.slot != Slot.avatar)
                .ToDictionary(e => e.Key, e => e.Value);

            Dictionary<Slot, AvatarItem> anyCandidates = new Dictionary<Slot, AvatarItem>();

            // Each worn item gets a counterpart for the other sex in the same slot. A slot with no
            // counterpart is left out of that sex's map.
            foreach (AvatarItem item in others.Values) {
                AvatarItem anyItem = findAnyCandidate(item);
                if (anyItem != null) {
                    anyCandidates.Add(anyItem.slot, anyItem);
                }
            }

            if (activeAvatar.sex == drataVio.models.types.AvatarItem.Sex.male) {
                _maleItems = others;
                _femaleItems = anyCandidates;
            } else {
                _femaleItems = others;
                _maleItems = anyCandidates;
            }
        }

        /// <summary>
        /// Skips items of the same sex as the given item but keeps sexless ones. Among buyable or
        /// bought items in the same slot, it returns the first with a matching slotID. Failing that
        /// it returns the first such item met in the dictionary, or null if there is none.
        /// </summary>
        private AvatarItem findAnyCandidate(AvatarItem item) {
            AvatarItem any = null;
            foreach (AvatarItem a in Models.con.avatarItems.Values) {
                if (a.sex != drataVio.models.types.AvatarItem.Sex.none && a.sex == item.sex) {continue;} // use only the proper sex
                if (a.slot != item.slot || !a.IsBuyableOrBought()) {continue;} // use only in the correct slot and bought ones
                if (a.slotID == item.slotID) {return a;} // Give preferance to the same id, i.e. consistency
                if (any == null) {any = a;}
            }
            return any;
        }

        public void OnPreviousAvatarClick() {
            Sound.BUTTON.Play();

            _currentIndex--;
            if (_currentIndex < 0) {
                _currentIndex = _allAvatars.Length - 1;
            }
            UpdateAvatarPreview();
        }
        
        public void OnNextAvatarClick() {
            Sound.BUTTON.Play();

            _currentIndex++;
            if (_currentIndex >= _allAvatars.Length) {
                _currentIndex = 0;
            }
            UpdateAvatarPreview();
        }

        private void UpdateAvatarPreview() {
            AvatarItem avatar = _allAvatars[_currentIndex];
            // Copies the chosen sex's map, so adding the avatar slot leaves the stored map
            // unchanged. Add needs the map to lack Slot.avatar, which SetData ensures by filtering
            // out avatar items.
            Dictionary<Slot, AvatarItem> items = new Dictionary<Slot, AvatarItem>(avatar.sex == drataVio.models.types.AvatarItem.Sex.male ? _maleItems : _femaleItems);
            items.Add(Slot.avatar, avatar);

            controller.previewImage.SetData(items);
        }
        public void OnAvatarChangeClick() {
            Sound.BUTTON.Play();

            AvatarItem newAvatar = _allAvatars[_currentIndex];

            // Saves through the save button. On success, a user in a group has their member
            // entry's image refreshed from the user's image before the page controller gets the
            // merged set.
            new SetAvatarItems(new ActionButton(saveButton), controller.GetOriginalItems(newAvatar), 0).Run(a => {
                if (Models.user.hasGroup) {Models.group.members[Models.user.userID].image = Models.user.image;}
                Dictionary<Slot, AvatarItem> items = new Dictionary<Slot, AvatarItem>(newAvatar.sex == drataVio.models.types.AvatarItem.Sex.male ? _maleItems : _femaleItems);
                items.Add(Slot.avatar, newAvatar);
                controller.ChangeAvatar(items);
            });
        }
    }
}
