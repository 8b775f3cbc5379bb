/*
 * Checks the start state and the HUD of the built main scene against a local game server, then the
 * UI framework: windows, the fullscreen history, confirm dialogs, timers and error answers. Only
 * two frames run before each test, which is enough for the models to load and the town to show.
 * Tests call HUD handlers and actions directly, then read screen text, active objects, colours and
 * the current transition state.
 */
using System;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using drataVio.scene.ui;
using drataVio.town;
using Newtonsoft.Json.Linq;
using prefabs;
using prefabs.group;
using prefabs.menu;
using scene.transitions;
using scene.ui;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The start and the HUD through the example's scene against the server stand-in,
    /// then the UI framework's branches.
    /// </summary>
    public sealed class StartTests : SceneTests
    {

        /// <summary>
        /// Two frames are enough for the start: the models load and the town shows.
        /// </summary>
        public StartTests() : base(2) { }

        [Fact]
        public void StartLoadsModelsAndShowsTownWithMainHud()
        {
            Assert.True(_scene.town.gameObject.activeSelf);
            Assert.False(_scene.map.activeSelf);
            Assert.Equal(MainHUD.STANDARD_VIEW, _scene.hud.current);
            Assert.IsType<TownController.DefaultState>(Transitions.current);
            // The server time may differ from the local clock by at most five seconds.
            Assert.InRange((App.ServerNow - DateTime.UtcNow).TotalSeconds, -5, 5);
            // ScreenText renders the HUD as text. The top left reads money 5K, energy 80 % and 500
            // coins.
            var screen = Host.ScreenText();
            Assert.Contains("HUD/topLeft: 5K | 80 % | 500", screen);
            Assert.Contains("HUD/topRight: 100 | 50 | 0 | 1.8K", screen);
        }

        [Fact]
        public void MainHudShowsExactlyThePartsAskedAndPreparesForIntro()
        {
            var hud = _scene.hud;
            // Show takes a set of flags and activates exactly those parts, hiding the rest.
            hud.Show(HUDPart.TOP_LEFT | HUDPart.GW_COUNTDOWN);
            Assert.True(hud.topLeft.gameObject.activeSelf && hud.gwCountdown.gameObject.activeSelf);
            Assert.False(hud.topRight.gameObject.activeSelf || hud.bottomLeft.gameObject.activeSelf || hud.gwStandings.gameObject.activeSelf);

            var introButtons = hud.GetComponentsInChildren<DisableDuringIntro>(true);
            // Preparing for the intro hides all HUD parts and every DisableDuringIntro button;
            // passing false restores the standard view.
            hud.PrepareForIntro(true);
            Assert.Equal(HUDPart.NONE, hud.current);
            Assert.All(introButtons, b => Assert.False(b.gameObject.activeSelf));

            hud.PrepareForIntro(false);
            Assert.Equal(MainHUD.STANDARD_VIEW, hud.current);
            Assert.All(introButtons, b => Assert.True(b.gameObject.activeSelf));
            Assert.False(hud.introOverlayBuild.gameObject.activeSelf);
        }

        [Fact]
        public void TopLeftShowsValuesColoursFlyersAndOpensPages()
        {
            var topLeft = _scene.hud.topLeft;
            // At 80 percent the energy is shown red; the money is white before any spending.
            Assert.Equal(Color.red, topLeft.energy.color);
            Assert.Equal(Color.white, topLeft.money.color);

            // Tailor costs 6000 money of 5000: the coins pay the rest and the money goes to 0.
            new BuyAndStartBuilding(null, Models.town.buildings["tailor"], 10).Run();
            Assert.Equal("0", topLeft.money.text);
            Assert.Equal("490", topLeft.coins.text);
            Assert.Equal("-5K", topLeft.moneyFlyer.flyerText.text);
            Assert.Equal("-10", topLeft.coinsFlyer.flyerText.text);
            Assert.True(topLeft.moneyFlyer.gameObject.activeSelf);
            // The flyers hide again within 20 frames.
            Host.Frames(20);
            Assert.False(topLeft.moneyFlyer.gameObject.activeSelf);
            // With no consumption the energy is full, shown white.
            var town = JObject.FromObject(Models.town);
            town["energyConsumption"] = 0;
            Models.Apply(new JObject { ["town"] = town });
            Assert.Equal("100 %", topLeft.energy.text);
            Assert.Equal(Color.white, topLeft.energy.color);

            topLeft.OnShowMoneyInfoClick();
            Assert.True(Shown<MoneyPage>());
            topLeft.OnShowRanksPageClick();
            Assert.True(Shown<RanksPage>() && !Shown<MoneyPage>());
            topLeft.OnShowCoinShopClick();
            Assert.True(Shown<Shop>());
            Assert.Equal("shop_coins", UiController.FindPage<Shop>().page);
        }

        [Fact]
        public void TopRightShowsWaresContainersFlyersAndOpensOutposts()
        {
            var topRight = _scene.hud.topRight;
            Assert.True(topRight.cattleContainer.activeSelf && topRight.woodContainer.activeSelf);
            Assert.False(topRight.furContainer.activeSelf);

            // 500 wood arrive at 1800 of 2000: the store is full, shown red, and a gain has no flyer.
            new UnloadTransport("wood").Run();
            Assert.Equal("2K", topRight.wood.text);
            Assert.Equal(Color.red, topRight.wood.color);
            Assert.False(topRight.woodFlyer.gameObject.activeSelf);

            var town = JObject.FromObject(Models.town);
            // Cattle dropping from 100 to 40 shows a -60 flyer, while the unchanged gold shows
            // none.
            town["wares"]["cattle"] = 40;
            Models.Apply(new JObject { ["town"] = town });
            Assert.Equal("40", topRight.cattle.text);
            Assert.Equal("-60", topRight.cattleFlyer.flyerText.text);
            Assert.False(topRight.goldFlyer.gameObject.activeSelf);

            topRight.OnOpenOutpostPageClick("gold");
            Assert.Equal("gold", UiController.FindPage<OutpostsPageController>().type);
            topRight.OnShowFirstOutpostClick();
            Assert.True(Shown<OutpostsPageController>());
        }

        [Fact]
        public void HudButtonsOpenTheirPages()
        {
            var hud = _scene.hud;
            // The audio source records the clips it plays, so the count shows whether a click
            // sound played.
            var played = _scene.app.audioSource.played.Count;
            hud.bottomLeft.OnShowBuildMenuClick();
            Assert.True(UiController.overlay.build.gameObject.activeSelf);
            Assert.Equal(played + 1, _scene.app.audioSource.played.Count);
            // With sound off the next click plays nothing, so the count stays at played + 1.
            Settings.SOUND.SetValue(false);
            hud.bottomLeft.OnShowNextListClick();
            Assert.Equal(played + 1, _scene.app.audioSource.played.Count);
            Assert.True(Shown<NextListPage>());
            hud.middleLeft.OnUnitsClick();
            Assert.True(Shown<RecruitUnitsPage>() && !Shown<NextListPage>());

            hud.bottomRight.OnShowMainMenuClick();
            Assert.True(Shown<MenuPage>());
            hud.bottomRight.OnOpenPvpClick();
            Assert.True(Shown<PvpPage>() && !Shown<MenuPage>());
            hud.bottomRight.OnOpenShopClick();
            Assert.True(Shown<Shop>());
            hud.middleLeft.OnGroupClick();
            Assert.True(Shown<GroupPageController>());
            hud.middleLeft.OnQuestsClick();
            Assert.True(Shown<Quests>());
            hud.middleLeft.OnTrainingClick();
            Assert.True(Shown<Training>());

            // Toggling swaps the town and the map, and the button takes the sprite for the view it
            // would switch back to.
            hud.bottomRight.OnToggleMapClick();
            Assert.True(_scene.map.activeSelf && !_scene.town.gameObject.activeSelf);
            Assert.Same(hud.bottomRight.townSprite, hud.bottomRight.toggleMapButtonImage.sprite);
            hud.bottomRight.OnToggleMapClick();
            Assert.True(_scene.town.gameObject.activeSelf && !_scene.map.activeSelf);
            Assert.Same(hud.bottomRight.mapSprite, hud.bottomRight.toggleMapButtonImage.sprite);

            // Defense moves the town into its battle defense state, puts the HUD in its defense
            // view and hides every main HUD part.
            hud.middleLeft.OnDefenseClick();
            Assert.IsType<TownController.BattleDefenseState>(Transitions.current);
            Assert.Equal(HUDView.DEFENSE, UiController.headUpDisplay.view);
            Assert.Equal(HUDPart.NONE, hud.current);
        }

        [Fact]
        public void ConfirmBuyCancelledRunsNothing()
        {
            var dialog = _scene.ui.dialog;
            // ConfirmBuy runs the action only on confirmation. Cancelling closes the dialog and
            // leaves the 500 coins untouched.
            Dialog.ConfirmBuy(10, new BuyAndStartBuilding(null, Models.town.buildings["tailor"], 10));
            Assert.Equal("This costs 10 coins.", dialog.text.text);
            dialog.cancelButton.onClick.Invoke();
            Assert.False(dialog.gameObject.activeSelf);
            Assert.Equal(500, Models.user.coin);
        }

        [Fact]
        public void WindowAndFullscreenKeepOnePageAndTheHistory()
        {
            var wasActive = true;
            // The callback runs before the page is activated, so it sees the page inactive.
            Window.Show<MoneyPage>(p => wasActive = p.gameObject.activeSelf);
            Assert.False(wasActive);
            Window.HideSilently();
            Assert.False(Shown<MoneyPage>());

            Fullscreen.Show<MenuPage>();
            // The first fullscreen page has nothing to go back to. Showing a second page hides the
            // first and allows going back.
            Assert.False(Fullscreen.IsBackAllowed());
            var quests = Fullscreen.Show<Quests>();
            Assert.True(Fullscreen.IsBackAllowed());
            Assert.False(Shown<MenuPage>());
            // Hiding the top page brings back the page before it.
            quests.Hide();
            Assert.True(Shown<MenuPage>() && !Shown<Quests>());
            Assert.False(Fullscreen.IsBackAllowed());

            Fullscreen.Show<Quests>();
            // HideKeepingHistory hides the shown page, and back is still allowed afterwards.
            Fullscreen.HideKeepingHistory();
            Assert.False(Shown<Quests>() || Shown<MenuPage>());
            Assert.True(Fullscreen.IsBackAllowed());
        }

        [Fact]
        public void TimerTicksEachIntervalThenOnceAtTheEnd()
        {
            var ticks = new System.Collections.Generic.List<double>();
            // Registers a 2.5 s timer that ticks every second, and a second timer that is
            // deregistered at once and so never fires.
            TimerController.RegisterTimer(App.ServerNow.AddSeconds(2.5), ticks.Add, 1);
            var other = TimerController.RegisterTimer(App.ServerNow.AddSeconds(9), r => ticks.Add(-1), 1);
            TimerController.DeregisterTimer(other);
            // Fifty frames of 0.1 s cover 5 s. They give three ticks, the first with about 1.5 s
            // left and the last with 0, and no -1 from the removed timer.
            Host.Frames(50, 0.1f);
            Assert.Equal(3, ticks.Count);
            Assert.InRange(ticks[0], 1.45, 1.55);
            Assert.Equal(0, ticks[2]);
        }

        [Fact]
        public void ErrorAnswerOrNoServerShowsTheErrorDialog()
        {
            var dialog = _scene.ui.dialog;
            bool called = false;
            // An unknown id, 999, gets an error answer whose dialog text starts with the action
            // name.
            new FinishNext(null, 999).Run(r => called = true);
            Assert.StartsWith("finishNext", dialog.text.text);
            // With the server stopped the request fails. The callback is not called, and the
            // dialog is titled Error and names the server's host and port.
            _server.Stop();
            new FinishNext(null, 1).Run(r => called = true);
            Assert.False(called);
            Assert.Equal("Error", dialog.title.text);
            Assert.Contains(new Uri(Server.url).Authority, dialog.text.text);
        }
    }
}
