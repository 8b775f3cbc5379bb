/*
 * Lets the player edit an avatar outfit as a draft, see what the draft would cost, and then save
 * or buy it. Refresh rebuilds the saved state from the user model: the equipped item for each
 * slot, plus a matching set of owned items for the other sex, kept as _maleOriginals and
 * _femaleOriginals. _actives holds the draft, and it is filled from the equipped items only while
 * it is empty, so edits survive later refreshes. Every draft change ends in RefreshItemsToShow,
 * which compares _actives with the originals for the draft avatar's sex and updates the cart, item
 * box, preview and buttons.
 */
using Constants = drataVio.models.Constants;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using drataVio.tutorial;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using AvatarItem = drataVio.models.types.AvatarItem;

namespace prefabs.profile
{
	public class AvatarPageController : FullscreenWindow {

		public PreviewImageController previewImage;

		public GameObject buttonBackToProfile;

		public GameObject buttonBackToBuild;

		public Text userCoins;

		public GameObject avatarChangeContainer;

		public GameObject avatarBuildContainer;

		public AvatarChangeController avatarChange;

		public ItemBoxController itemBox;

		public CartItemListController cartItemList;

		public GameObject itemDetailBox;

		public GameObject priceBox;

		public Text itemTitle;

		public Text itemPrice;

		public UpgradeButton2 buyAndSaveButton;

		public Button resetButton;

		/// <summary>
		/// Avatar-slot item that was equipped at the last Refresh; RefreshButtons compares the
		/// draft's avatar id with it.
		/// </summary>
		private Constants.AvatarItem _originalAvatar;

		/// <summary>
		/// Points at either _maleOriginals or _femaleOriginals, chosen in RefreshItemsToShow by the
		/// sex of the draft's avatar; the reset and deselect paths copy from it.
		/// </summary>
		private Dictionary<Slot, Constants.AvatarItem> _originals;

		private Dictionary<Slot, Constants.AvatarItem> _maleOriginals;

		private Dictionary<Slot, Constants.AvatarItem> _femaleOriginals;

		/// <summary>
		/// The draft outfit, one item per slot. An empty dictionary tells Refresh to fill it from
		/// the equipped items.
		/// </summary>
		private Dictionary<Slot, Constants.AvatarItem> _actives = new Dictionary<Slot, Constants.AvatarItem>();

		/// <summary>
		/// Writes the given avatar into the avatar slot of the stored originals for its sex, where
		/// it stays until the next Refresh, and then returns the ids of every item in that set.
		/// </summary>
		public int[] GetOriginalItems(Constants.AvatarItem avatar) {
			Dictionary<Slot, Constants.AvatarItem> originals = (avatar.sex == AvatarItem.Sex.male) ? this._maleOriginals : this._femaleOriginals;
			originals[Slot.avatar] = avatar;
			return originals.Select((KeyValuePair<Slot, Constants.AvatarItem> e) => e.Value.id).ToArray();
		}

		/// <summary>
		/// Refresh runs on each user change only while the page is enabled; OnDisable removes the
		/// handler so a hidden page does not react.
		/// </summary>
		private void OnEnable() {
			ChangeEventSource<User>.Changed += this.Refresh;
		}

		private void OnDisable() {
			ChangeEventSource<User>.Changed -= this.Refresh;
		}

		private void Refresh() {
			Feedback.AddTutorialStep(Tutorial.AvatarStep()).MaybeShowTutorial();
			this.userCoins.text = Models.user.coin.ToString("N0");
			// Only entries whose value is true count as equipped. Add throws if two of them share
			// a slot, so the user model must hold one equipped item per slot.
			Dictionary<Slot, Constants.AvatarItem> equipped = new Dictionary<Slot, Constants.AvatarItem>();
			foreach (int key in from e in Models.user.avatarItems
			where e.Value
			select e.Key) {
				Constants.AvatarItem avatarItem = Models.con.avatarItems[key];
				equipped.Add(avatarItem.slot, avatarItem);
			}
			// For each equipped item, finds an owned item for the same slot that has no sex or the
			// other sex; these items form the outfit used when the draft switches sex.
			Dictionary<Slot, Constants.AvatarItem> otherSexItems = new Dictionary<Slot, Constants.AvatarItem>();
			foreach (Constants.AvatarItem item in equipped.Values) {
				Constants.AvatarItem candidate = this.FindUserCandidate(item);
				if (candidate != null) {
					otherSexItems.Add(candidate.slot, candidate);
				}
			}
			// Indexing Slot.avatar throws if the avatar slot is empty, so an equipped avatar is a
			// precondition.
			this._originalAvatar = equipped[Slot.avatar];
			if (equipped[Slot.avatar].sex == AvatarItem.Sex.male) {
				this._maleOriginals = equipped;
				this._femaleOriginals = otherSexItems;
			} else {
				this._maleOriginals = otherSexItems;
				this._femaleOriginals = equipped;
			}
			// Keeps a draft in progress: after SelectItem, ResetItems or ChangeAvatar the draft is
			// not empty, so this refresh leaves it alone.
			if (this._actives.Count == 0) {
				this._actives = new Dictionary<Slot, Constants.AvatarItem>(equipped);
			}
			this.RefreshItemsToShow(null);
		}

		private void RefreshItemsToShow(Constants.AvatarItem itemToShow = null) {
			// The originals follow the sex of the draft's avatar, not the saved one, so switching
			// to a female avatar compares the draft with the female set.
			if (this._actives[Slot.avatar].sex == AvatarItem.Sex.male) {
				this._originals = this._maleOriginals;
			} else {
				this._originals = this._femaleOriginals;
			}
			// The cart holds each draft entry whose slot and item pair is not found in the
			// originals, for example a hat in a slot that the originals fill with another item or
			// leave empty.
			this.cartItemList.Refresh((from e in this._actives.Except(this._originals)
			select e).ToDictionary((KeyValuePair<Slot, Constants.AvatarItem> e) => e.Key, (KeyValuePair<Slot, Constants.AvatarItem> e) => e.Value));
			this.itemBox.Refresh(this._actives);
			this.RefreshButtons();
			this.previewImage.SetData(this._actives);
		}

		/// <summary>
		/// Searches every owned item, equipped or not. An exact slotID match returns at once;
		/// otherwise the first match found is kept, and null means nothing matched.
		/// </summary>
		private Constants.AvatarItem FindUserCandidate(Constants.AvatarItem item) {
			Constants.AvatarItem firstMatch = null;
			foreach (int key in Models.user.avatarItems.Keys) {
				Constants.AvatarItem owned = Models.con.avatarItems[key];
				if ((owned.sex == AvatarItem.Sex.none || owned.sex != item.sex) && owned.slot == item.slot) {
					if (owned.slotID == item.slotID) {
						return owned;
					}
					if (firstMatch == null) {
						firstMatch = owned;
					}
				}
			}
			return firstMatch;
		}

		/// <summary>
		/// Toggles an item in the draft. Choosing the item already active in its slot removes it,
		/// or puts back the original for a non-removable slot, and then runs a full Refresh; any
		/// other item replaces the slot's entry.
		/// </summary>
		public void SelectItem(Constants.AvatarItem item) {
			Constants.AvatarItem activeItem;
			if (this._actives.TryGetValue(item.slot, out activeItem) && activeItem.id == item.id) {
				if (item.slot.nonRemovable) {
					this._actives[item.slot] = this._originals[item.slot];
				} else {
					this._actives.Remove(item.slot);
				}
				this.Refresh();
				return;
			}
			this._actives[item.slot] = item;
			this.RefreshItemsToShow(item);
		}

		/// <summary>
		/// Reuses the toggle in SelectItem, so passing an item that is not active selects it
		/// instead.
		/// </summary>
		public void DeactivateItem(Constants.AvatarItem item) {
			this.SelectItem(item);
		}

		/// <summary>
		/// Compares item ids slot by slot over SORTED_SLOTS, treating a missing slot as id 0 and
		/// ignoring slots outside that list. Example: a hat with id 7 in items1 and no hat in
		/// items2 compares 7 with 0, so the result is false.
		/// </summary>
		private static bool EqualItems(Dictionary<Slot, Constants.AvatarItem> items1, Dictionary<Slot, Constants.AvatarItem> items2) {
			foreach (Slot key in Slot.SORTED_SLOTS) {
				Constants.AvatarItem item1;
				items1.TryGetValue(key, out item1);
				Constants.AvatarItem item2;
				items2.TryGetValue(key, out item2);
				int id1 = (item1 != null) ? item1.id : 0;
				int id2 = (item2 != null) ? item2.id : 0;
				if (id1 != id2) {
					return false;
				}
			}
			return true;
		}

		private void RefreshButtons() {
			// The buy/save button shows for any change. Reset shows only when the items differ
			// from the originals, because resetting keeps the chosen avatar.
			bool avatarChanged = this._actives[Slot.avatar].id != this._originalAvatar.id;
			bool itemsChanged = !AvatarPageController.EqualItems(this._actives, this._originals);
			this.buyAndSaveButton.SetActive(avatarChanged || itemsChanged);
			this.resetButton.SetActive(itemsChanged);
			if (!avatarChanged && !itemsChanged) {
				return;
			}
			// The total decides between a priced label and a plain save label.
			int cartCoins = this.GetCartCoins();
			if (cartCoins > 0) {
				this.buyAndSaveButton.SetStyle(UpgradeButton2.Style.COINS);
				this.buyAndSaveButton.SetLabel(Models.i18n.Get("avatar.buyAndSave2", "price", cartCoins.ToString("N0")));
			} else {
				this.buyAndSaveButton.SetStyle(UpgradeButton2.Style.DEFAULT);
				this.buyAndSaveButton.SetLabel(Models.i18n.Get("save"));
			}
		}

		public void OnResetItemsClick() {
			Sound.BUTTON.Play();
			this.ResetItems();
		}

		private void ResetItems() {
			Constants.AvatarItem activeAvatar = this._actives[Slot.avatar];
			// Copies the originals instead of sharing them, then puts the chosen avatar back, so a
			// reset undoes item changes but not an avatar switch.
			this._actives = new Dictionary<Slot, Constants.AvatarItem>(this._originals);
			this._actives[Slot.avatar] = activeAvatar;
			this.Refresh();
		}

		public void OnBuyAndSaveClick() {
			Sound.BUTTON.Play();
			// Sends the ids of the whole draft, not just the cart items.
			int[] items = this._actives.Select((KeyValuePair<Slot, Constants.AvatarItem> e) => e.Value.id).ToArray();
			int cartCoins = this.GetCartCoins();
			// A free change runs the action at once and, if the user is in a group, copies the
			// user's new image into their group member entry. A priced change goes through a
			// purchase confirmation with the same action.
			if (cartCoins == 0) {
				new SetAvatarItems(new ActionButton(new UpgradeButton2[] { this.buyAndSaveButton }), items, cartCoins).Run(delegate(DefaultResult a) {
					if (Models.user.hasGroup) {
						Models.group.members[Models.user.userID].image = Models.user.image;
					}
				});
			} else {
				Dialog.ConfirmBuy<DefaultResult>(cartCoins, new SetAvatarItems(new ActionButton(new UpgradeButton2[] { this.buyAndSaveButton }), items, cartCoins), null, null);
			}
		}

		public void OnOpenShopClick() {
			Fullscreen.Show<global::Shop>(delegate(global::Shop p) {
				p.ShowPage("shop_coins");
			});
		}

		/// <summary>
		/// Sums GetUserPrice over every item in the draft, not just the cart entries.
		/// </summary>
		private int GetCartCoins() {
			return this._actives.Values.Sum((Constants.AvatarItem v) => v.GetUserPrice());
		}

		public void ShowAvatarBuild() {
			this.avatarChangeContainer.SetActive(false);
			this.buttonBackToBuild.SetActive(false);
			this.avatarBuildContainer.SetActive(true);
			this.buttonBackToProfile.SetActive(true);
		}

		/// <summary>
		/// Stores the caller's dictionary itself as the draft, so later edits here also change it.
		/// When it is not empty, Refresh keeps it.
		/// </summary>
		public void ChangeAvatar(Dictionary<Slot, Constants.AvatarItem> newActives) {
			this.ShowAvatarBuild();
			this._actives = newActives;
			this.Refresh();
		}

		public void OnBackToBuildClick() {
			Sound.BUTTON.Play();
			// Discards item changes before returning to the build view.
			this.ResetItems();
			this.ShowAvatarBuild();
		}

		public void OnChangeAvatarClick() {
			Sound.BUTTON.Play();
			this.avatarBuildContainer.SetActive(false);
			this.buttonBackToProfile.SetActive(false);
			this.avatarChangeContainer.SetActive(true);
			this.buttonBackToBuild.SetActive(true);
			// The change view starts from the current draft.
			this.avatarChange.SetData(this._actives);
		}

		public void OnCoinsClick() {
			Sound.BUTTON.Play();
			Fullscreen.Show<global::Shop>(delegate(global::Shop p) {
				p.ShowPage("shop_coins");
			});
		}
	}
}
