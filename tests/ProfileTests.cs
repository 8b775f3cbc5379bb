/*
 * Drives the profile pages of the built main scene against a local game server. It covers the
 * avatar editor's tiles, cart, preview, reset and buying, the avatar change across sexes, the own
 * profile's boxes and renaming, and the medals page. SceneTests builds the scene, starts the
 * server and steps five frames before each test, so the models are loaded and the pages exist. The
 * tests then call page handlers directly and read the resulting UI objects and model values.
 */
using System.Linq;
using drataVio.models;
using prefabs;
using prefabs.profile;
using scene.ui;
using UnityEngine;
using Xunit;
using Constants = drataVio.models.Constants;

namespace Tests
{
    /// <summary>
    /// The avatar editor, my profile and medals through the example's scene against the
    /// server stand-in.
    /// </summary>
    public sealed class ProfileTests : SceneTests
    {

        /// <summary>
        /// Five frames give the scene's App time to load the models before any page is used.
        /// </summary>
        public ProfileTests() : base(5) { }

        /// <summary>
        /// Looks an avatar item up by id in the loaded constants.
        /// </summary>
        private static Constants.AvatarItem Item(int id) => Models.con.avatarItems[id];

        /// <summary>
        /// Reads the cart as strings, one per CartItemController in child order. Each entry is the
        /// coin value's text where it is shown, or - where it is hidden.
        /// </summary>
        private static string[] Cart(AvatarPageController page) =>
            page.cartItemList.GetComponentsInChildren<CartItemController>().Select(c => c.coinValue.gameObject.activeSelf ? c.coinValue.text : "-").ToArray();

        [Fact]
        public void AvatarEditorChoosesItemsResetsAndBuys()
        {
            var page = UiController.FindPage<AvatarPageController>();
            // Opening the editor from the profile is what activates the avatar page.
            UiController.FindPage<MyProfilePageController>().OnEditAvatarClick();
            Assert.True(page.gameObject.activeSelf);
            // The seeded user has 500 coins. With nothing changed yet, the buy button stays
            // hidden.
            Assert.Equal("500", page.userCoins.text);
            Assert.False(page.buyAndSaveButton.gameObject.activeSelf);
            // Male and sexless items only: horses 10, 11, clothes 20, 22, heads 30, 32, beard 40, badge 50.
            var tiles = page.itemBox.GetComponentsInChildren<AvatarItemController>();
            Assert.Equal(8, tiles.Length);
            // The worn items carry the mark; the ones not owned keep the plain border.
            Assert.Equal(new[] { 20, 30, 40, 10 }, tiles.Where(t => t.activeIcon.gameObject.activeSelf).Select(t => t.item.id));
            Assert.Equal(new[] { 22, 11, 32, 50 }, tiles.Where(t => t.border.color.Equals(new Color(0, 0, 0))).Select(t => t.item.id));

            // Choosing clothes 22 and head 32, neither of them owned, puts prices of 50 and 20 in
            // the cart. The button shows their sum, 70, next to a coin icon.
            page.SelectItem(Item(22));
            page.SelectItem(Item(32));
            Assert.Equal(new[] { "50", "20" }, Cart(page));
            Assert.Equal(T("avatar.buyAndSave2", "price", "70"), page.buyAndSaveButton.label.text);
            Assert.True(page.buyAndSaveButton.coinIcon.gameObject.activeSelf);
            Assert.Equal("avatarItems/22", page.previewImage.clothes.sprite.name);

            // A removable slot empties, a non-removable one falls back to the saved item.
            page.SelectItem(Item(32));
            Assert.False(page.previewImage.head.gameObject.activeSelf);
            page.SelectItem(Item(22));
            Assert.Equal("avatarItems/20", page.previewImage.clothes.sprite.name);
            Assert.True(page.resetButton.gameObject.activeSelf);
            // Reset drops every pending choice, hides the reset button and restores the saved head
            // 30.
            page.OnResetItemsClick();
            Assert.False(page.resetButton.gameObject.activeSelf);
            Assert.Equal("avatarItems/30", page.previewImage.head.sprite.name);

            page.SelectItem(Item(22));
            // Buying asks for confirmation first. Pressing the dialog's OK runs the purchase,
            // which costs the 50 coins of clothes 22, taking the user from 500 to 450.
            page.OnBuyAndSaveClick();
            _scene.ui.dialog.okButton.onClick.Invoke();
            Assert.Equal(450, Models.user.coin);
            // The image is nine dot-separated ids; after the purchase the fourth one reads 22.
            Assert.Equal("1.10.1.22.30.40.0.0.0", Models.user.image);
            Assert.False(page.buyAndSaveButton.gameObject.activeSelf);

            // Owned items save at once, and the group's member shows the new image.
            page.SelectItem(Item(20));
            // Owned clothes 20 cost nothing, so the button just says save, and the click stores
            // the image without a dialog or a charge.
            Assert.Equal(T("save"), page.buyAndSaveButton.label.text);
            page.OnBuyAndSaveClick();
            Assert.Equal("1.10.1.20.30.40.0.0.0", Models.group.members[Models.user.userID].image);
            Assert.Equal(450, Models.user.coin);
        }

        [Fact]
        public void AvatarChangeAcrossSexesCarriesMatchingItems()
        {
            var page = UiController.FindPage<AvatarPageController>();
            Fullscreen.Show<AvatarPageController>();
            // Opens the avatar chooser. Two clicks on next move past avatar 3 to the female avatar
            // 2.
            page.OnChangeAvatarClick();
            Assert.True(page.avatarChangeContainer.activeSelf);
            // Avatars by sex, then slot id: 1, 3 (male), 2, 4 (female).
            page.avatarChange.OnNextAvatarClick();
            page.avatarChange.OnNextAvatarClick();
            Assert.Equal("avatarItems/2", page.previewImage.avatar.sprite.name);
            // The female preview takes the female clothes of the same slot id; no beard.
            Assert.Equal("avatarItems/21", page.previewImage.clothes.sprite.name);
            Assert.Equal("avatarItems/31", page.previewImage.head.sprite.name);
            Assert.False(page.previewImage.beard.gameObject.activeSelf);

            // The saved image holds only avatar 2 and clothes 21; the other slots are 0. The
            // editor then returns to building.
            page.avatarChange.OnAvatarChangeClick();
            Assert.Equal("1.10.2.21.0.0.0.0.0", Models.user.image);
            Assert.True(page.avatarBuildContainer.activeSelf);
            // The head 31 is not owned yet but free; it is the only change in the cart.
            Assert.Equal(new[] { "-" }, Cart(page));
            Assert.Equal(T("save"), page.buyAndSaveButton.label.text);
        }

        [Fact]
        public void MyProfileShowsTheBoxesAndRenames()
        {
            var page = UiController.FindPage<MyProfilePageController>();
            Fullscreen.Show<MyProfilePageController>();
            // The seeded user is Sheriff, at rank 2, with avatar 1.
            Assert.Equal("Sheriff", page.profileUser.usernameText.text);
            Assert.Equal(T("rank_2"), page.profileUser.rankname.text);
            Assert.Equal("avatarItems/1", page.profileUser.image.avatar.sprite.name);
            Assert.Equal(Models.group.name, page.profileGroup.groupName.text);
            Assert.Equal(T("group.rank.1"), page.profileGroup.groupStatus.text);
            // Achievement 1 is at its last stage, of the four user achievements.
            Assert.Equal(T("profileNewAchievements") + " (1/4)", page.profileAchievements.acvTitle.text);
            Assert.Equal("achievements/2", page.profileAchievements.latestAchievements[0].image.sprite.name);
            // Four of 24 medals are counted as won, and their map images are listed in the order
            // 4, 3, 2.
            Assert.Equal(T("profileNewMedals") + " (4 / 24)", page.profileMedals.medalTitle.text);
            Assert.Equal(new[] { "mapImages/4", "mapImages/3", "mapImages/2" },
                page.profileMedals.medalContainer.GetComponentsInChildren<ProfileMedal>().Select(m => m.image.sprite.name));

            var updates = 0;
            // Counts User change events; updates must stay at 1 through the unchanged-name save
            // that follows.
            ChangeEventSource<User>.Changed += () => updates++;
            page.OnEditNameClick();
            Assert.Equal("Sheriff", page.usernameInput.text);
            // Names are trimmed before checking, so " Al " is too short: an error dialog opens and
            // the editor stays open.
            page.usernameInput.text = " Al ";
            page.OnSaveNameClick();
            Assert.Equal(T("username.minLengthError"), _scene.ui.dialog.text.text);
            Assert.True(page.editUsernameBox.activeSelf);
            // An unchanged name closes the editor without a request.
            page.usernameInput.text = "Sheriff ";
            page.OnSaveNameClick();
            Assert.False(page.editUsernameBox.activeSelf);
            Assert.Equal(1, updates);
            page.OnEditNameClick();
            page.usernameInput.text = "Marshal";
            // A new valid name is saved and updates both the model and the profile text.
            page.OnSaveNameClick();
            Assert.Equal("Marshal", Models.user.name);
            Assert.Equal("Marshal", page.profileUser.usernameText.text);
            Assert.False(page.editUsernameBox.activeSelf);

            var achievements = UiController.FindPage<AchievementsPageController>();
            page.OnShowAchievementsClick();
            Assert.True(achievements.gameObject.activeSelf);
            var tiles = achievements.achievementsContainer.GetComponentsInChildren<ProfileAchievement>();
            // Three tiles are fully opaque and the fourth is faded to 0.35.
            Assert.Equal(new[] { 1f, 1f, 1f, 0.35f }, tiles.Select(a => a.canvasGroup.alpha));
            // SwitchToGroup leaves the profile for the group page. The profile is shown again so
            // that the ranks button can be tried from it.
            page.SwitchToGroup();
            Assert.True(Shown<prefabs.group.GroupPageController>());
            Fullscreen.Show<MyProfilePageController>();
            page.OnShowRanksClick();
            Assert.False(page.gameObject.activeSelf);
            Assert.True(Shown<RanksPage>());
        }

        [Fact]
        public void MedalsUnlockByIteration()
        {
            var page = UiController.FindPage<MedalsPageController>();
            UiController.FindPage<MyProfilePageController>().OnShowMedalsClick();
            var medals = page.medalsContainer.GetComponentsInChildren<Medal>();
            // There are twenty-five medals, titled Region 1 to Region 25 in order.
            Assert.Equal(25, medals.Length);
            Assert.Equal(Enumerable.Range(1, 25).Select(i => "Region " + i), medals.Select(m => m.title.text));
            // Iteration 5 unlocks medals 0 to 4.
            Assert.Equal(Enumerable.Range(0, 25).Select(i => i < 5 ? 1f : 0.25f), medals.Select(m => m.GetComponent<CanvasGroup>().alpha));
        }
    }
}
