/*
 * Drives the build overlay, the building menu, the decoration list and the logo widgets through
 * their UI handlers and dialog buttons, then reads the labels they show and the money, coins,
 * levels and inventory that Models hold afterwards. OpenBuildList and ConfirmDialog are the shared
 * steps: the first opens the overlay from the HUD and picks rows by name, and the second presses
 * OK on a dialog that must already be open. The asserted amounts follow from the town and user
 * data the tests start with, so one action's cost is read from the change it leaves behind.
 */
using System;
using System.Linq;
using drataVio.models;
using drataVio.scene.ui;
using prefabs;
using prefabs.group;
using scene.ui;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The build list, building menu, decorations and logos through the example's scene
    /// against the server stand-in.
    /// </summary>
    public sealed class BuildingsTests : SceneTests
    {

        public BuildingsTests() : base(5) { }

        /// <summary>
        /// Opens the build overlay by the HUD's build button; gives the rows of the types.
        /// </summary>
        private BuildItem[] OpenBuildList(params string[] types)
        {
            // The overlay opens even when no types are given, which DecorationsListActivateAndBuy
            // relies on. A type with no row makes First throw instead of giving null.
            _scene.hud.bottomLeft.OnShowBuildMenuClick();
            var rows = UiController.overlay.build.GetComponentInChildren<BuildPageItems>().buildItems;
            return types.Select(type => rows.First(r => r.name == type)).ToArray();
        }

        private void ConfirmDialog()
        {
            // Checking that the dialog is up first makes a test fail when no dialog was raised,
            // instead of quietly invoking a hidden button.
            Assert.True(_scene.ui.dialog.gameObject.activeSelf);
            _scene.ui.dialog.okButton.onClick.Invoke();
        }

        [Fact]
        public void BuildRowsShowEachStateAndUpgradeByMoney()
        {
            // The rows come back in argument order, so rows[2] is the doc, rows[4] the fur and
            // rows[5] the bakery.
            var rows = OpenBuildList("telegraph", "barracks", "doc", "moneyDepot", "fur", "bakery");
            var telegraph = rows[0];
            Assert.Equal(T("building.telegraph"), telegraph.titleText.text);
            Assert.StartsWith(T("level") + " 1", telegraph.levelText.text);
            Assert.Equal(T("building.upgrade"), telegraph.btnUpgrade.label.text);
            // A plain upgrade paid in money hides the coin icon. The barracks below, already
            // upgrading, shows it for finishing by coins.
            Assert.False(telegraph.btnUpgrade.coinIcon.gameObject.activeSelf);
            Assert.Equal("800", telegraph.money.valueText.text);
            Assert.True(telegraph.costsContainer.activeSelf);

            var barracks = rows[1];
            Assert.Equal(T("building.complete"), barracks.btnUpgrade.label.text);
            Assert.True(barracks.btnUpgrade.coinIcon.gameObject.activeSelf);
            // Spaces are stripped so only the number and the percent sign are compared.
            Assert.Equal("50%", barracks.upgradeText.text.Replace(" ", ""));
            Assert.True(barracks.countdown.gameObject.activeSelf);
            Assert.False(barracks.costsContainer.activeSelf);

            // The doc is locked behind a barracks level, so its row shows the requirement and
            // hides the upgrade button.
            Assert.Equal(T("requirement", "building", T("building.barracks"), "level", "3"), rows[2].requirementText.text);
            Assert.False(rows[2].btnUpgrade.gameObject.activeSelf);
            Assert.Equal(T("maxLevelReached"), rows[3].requirementText.text);
            Assert.True(rows[4].lockPane.activeSelf);
            Assert.False(rows[4].additional.gameObject.activeSelf);
            Assert.Equal("400 | 500", rows[5].additionalInfo.text);
            // Collecting the bakery's wares empties its gauge.
            new drataVio.core.actions.TransferWares("bakery").Run();
            Assert.False(rows[5].additional.gameObject.activeSelf);

            // The hidden button takes no click.
            rows[2].OnUpgradeButtonClick();
            telegraph.OnUpgradeButtonClick();
            // Money stands at 4600 after this click. The hidden doc button above added nothing to
            // it.
            Assert.Equal(4600, Models.town.wares.money);
            // A next entry on the telegraph is the upgrade job that the money started.
            Assert.NotNull(Models.town.buildings["telegraph"].GetNext());
            Assert.Equal(T("building.complete"), telegraph.btnUpgrade.label.text);
            Assert.True(telegraph.countdown.gameObject.activeSelf);

            // The lock pane opens the outposts on the fur page and slides the overlay out.
            rows[4].OnLockPaneClick();
            Assert.False(UiController.overlay.build.gameObject.activeSelf);
            // The outposts page keeps the fur type from the locked row.
            Assert.Equal("fur", UiController.FindPage<OutpostsPageController>().type);
        }

        [Fact]
        public void UpgradeShortOfMoneyBuysAndStartsForCoins()
        {
            var tailor = OpenBuildList("tailor")[0];
            tailor.OnUpgradeButtonClick();
            // 1000 money short at 100 money a coin.
            Assert.Contains("10", _scene.ui.dialog.text.text);
            Assert.Equal(500, Models.user.coin);
            ConfirmDialog();
            // 500 falls to 490: the 10 coins cover the shortfall, and the town's money is then
            // spent down to 0.
            Assert.Equal(490, Models.user.coin);
            Assert.Equal(0, Models.town.wares.money);
            Assert.Equal(T("building.complete"), tailor.btnUpgrade.label.text);
        }

        [Fact]
        public void UpgradeWithAllJobsBusyChargesTheJobCoins()
        {
            var rows = OpenBuildList("telegraph", "energy");
            rows[0].OnUpgradeButtonClick();
            // The telegraph's upgrade runs first, so the energy click finds every building job
            // taken and asks for coins.
            rows[1].OnUpgradeButtonClick();
            // Both building jobs run: the first ends in 600 s, 10 coins to free it.
            Assert.Equal(T("buyAndStart.building.job") + "\n" + T("buy.confirm.text", "price", "10"), _scene.ui.dialog.text.text);
            // The coins finish the barracks' job, which frees a builder.
            ConfirmDialog();
            // The barracks reaching level 3 shows that the coins finished its running job, not the
            // energy's.
            Assert.Equal(3, Models.town.buildings["barracks"].level);
        }

        [Fact]
        public void UpgradingRowFinishesForCoins()
        {
            var barracks = OpenBuildList("barracks")[0];
            barracks.OnUpgradeButtonClick();
            ConfirmDialog();
            Assert.Equal(3, Models.town.buildings["barracks"].level);
            // Allows a finish price of 10 or 11 coins out of the 500.
            Assert.InRange(Models.user.coin, 489, 490);
            Assert.Equal(T("building.upgrade"), barracks.btnUpgrade.label.text);
            Assert.StartsWith(T("level") + " 3", barracks.levelText.text);
        }

        [Fact]
        public void BuildingMenuShowsTitleOpacityAndTheTypesButtons()
        {
            var menu = _scene.hud.buildingMenu;
            // Passing the barracks model with a zero screen point stands in for a tap on that
            // building.
            _scene.town.ProcessTouch(Vector2.zero, _scene.town.buildingList.First(b => b.tag == "barracks").model);
            Assert.True(menu.gameObject.activeInHierarchy);
            Assert.Equal(T("building.barracks") + " (" + T("level") + " 2)", menu._textTitle.text);
            Assert.Equal(1f, menu._btnInfo.image.color.a);
            Assert.True(menu._btnBarracks.gameObject.activeSelf);
            Assert.False(menu._btnDefense.gameObject.activeSelf);
            menu.OnBarracksClick();
            Assert.True(Shown<RecruitUnitsPage>());

            // Show switches the menu to another building type without a touch.
            menu.Show("doc");
            // The doc's info button is drawn at half opacity, against 1 for the barracks.
            Assert.Equal(0.5f, menu._btnInfo.image.color.a);
            menu.Show("wood");
            Assert.True(menu._btnOutpost.gameObject.activeSelf);
            menu.OnOutpostClick();
            Assert.Equal("wood", UiController.FindPage<OutpostsPageController>().type);
            menu.Show("shootingrange");
            menu.OnTrainingClick();
            Assert.True(Shown<Training>());
            menu.Show("telegraph");
            menu.OnGroupClick();
            Assert.True(Shown<GroupPageController>());

            // The info page shows the building's row.
            var page = UiController.FindPage<BuildingUpgradePage>();
            menu.OnBuildingInfoClick();
            Assert.Equal(T("building.telegraph"), page.titleText.text);
            Assert.Equal(T("building.upgrade"), page.item.btnUpgrade.label.text);

            menu.Show("defense");
            menu.OnDefenseClick();
            Assert.Equal(HUDView.DEFENSE, UiController.headUpDisplay.view);
        }

        [Fact]
        public void DecorationsListActivateAndBuy()
        {
            // Moving decoration 4 to position 5 sets up the order asserted below.
            Models.con.townDecorations[4].position = 5;
            OpenBuildList();
            var items = UiController.overlay.build.GetComponentsInChildren<DecorationItem>();
            // Position 4 last (after 5), then by position and id; 4 is not for sale but owned, 6 neither.
            Assert.Equal(new[] { "2", "5", "1", "4", "3" }, items.Select(i => i.image.sprite.name.Split('/').Last()));
            // These indices follow the asserted order: sprites 2, 5, 1 and 3. A change in sorting
            // moves them.
            var coinItem = items[0];
            var cheap = items[1];
            var owned = items[2];
            var dear = items[4];

            Assert.Equal(T("deactivateTownDecoration"), owned.btnActivateText.text);
            // Clicking an owned, active decoration deactivates it in the inventory; the activate
            // button turns it back on.
            owned.OnClick();
            Assert.False(Models.user.townDecorationInventory[1]);
            Assert.Equal(T("activateTownDecoration"), owned.btnActivateText.text);
            owned.OnActivateButtonClick();
            Assert.True(Models.user.townDecorationInventory[1]);

            // A decoration priced in coins shows no money icon. Buying it takes 50 coins, 500 to
            // 450.
            Assert.False(coinItem.moneyIcon.gameObject.activeSelf);
            coinItem.OnClick();
            ConfirmDialog();
            Assert.Equal(450, Models.user.coin);

            cheap.OnUpgradeButtonClick();
            // The cheap one is paid in money, and once bought its activate button appears.
            Assert.Equal(4000, Models.town.wares.money);
            Assert.True(cheap.btnActivate.gameObject.activeSelf);

            // 16000 money short: 160 coins cover it.
            dear.OnUpgradeButtonClick();
            Assert.Contains("160", _scene.ui.dialog.text.text);
            ConfirmDialog();
            // 450 less 160 leaves 290, and the money is spent down to 0 as with the tailor.
            Assert.Equal(290, Models.user.coin);
            Assert.Equal(0, Models.town.wares.money);
            Assert.True(Models.user.townDecorationInventory.ContainsKey(3));
        }

        [Fact]
        public void LogosOpenTheGroupDrawTheAvatarDimAndGoBack()
        {
            // Host.Create builds the widget on its own, outside any page.
            var groupLogo = Host.Create<GroupLogo>();
            groupLogo.SetData(Models.group);
            groupLogo.button.onClick.Invoke();
            Assert.True(Shown<GroupPageController>());
            // Passing false makes the logo's button non-interactable.
            groupLogo.SetData(Models.group, false);
            Assert.False(groupLogo.button.interactable);

            var avatarLogo = Host.Create<AvatarLogo>();
            // The first dot-separated field picks the avatar sprite and the sixth the beard; zeros
            // leave the stars hidden.
            avatarLogo.SetData("1.10.1.20.30.40.0.0.0");
            Assert.Equal("avatarItems/1", avatarLogo.avatar.sprite.name);
            Assert.Equal("avatarItems/40", avatarLogo.beard.sprite.name);
            Assert.False(avatarLogo.stars.gameObject.activeSelf);
            // Three fields are too few and throw.
            Assert.Throws<ArgumentException>(() => avatarLogo.SetData("1.10.1"));

            var booster = Host.Create<BoosterIcon>();
            booster.SetEnabled(false);
            // A disabled booster dims to 0.4, the same alpha the battle overlay shows.
            Assert.Equal(0.4f, booster.GetComponentInChildren<CanvasGroup>().alpha);

            // The back button is interactable only once a fullscreen page such as the menu is
            // shown.
            Assert.False(Host.Create<BackButton>().button.interactable);
            prefabs.Fullscreen.Show<prefabs.menu.MenuPage>();
            Assert.True(Host.Create<BackButton>().button.interactable);
        }
    }
}
