/*
 * Exercises the music range control, the animated overlay for consumed items and rewards, and the
 * group page's event win count, in the built scene against a local game server. The tests press
 * controls and then step Host frames so that animations run before the UI and PlayerPrefs are
 * read.
 */
using System;
using System.Linq;
using battle;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using models.types;
using prefabs;
using prefabs.group;
using prefabs.menu;
using prefabs.settings;
using prefabs.ui.overlay.animated;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Audio settings, the animated overlay and group event wins through the example's scene
    /// against the server stand-in.
    /// </summary>
    public sealed class SettingsTests : SceneTests
    {

        public SettingsTests() : base(5) { }

        /// <summary>
        /// Searches inactive children too, because the overlay starts hidden.
        /// </summary>
        private AnimatedOverlay Overlay() => _scene.ui.GetComponentInChildren<AnimatedOverlay>(true);

        [Fact]
        public void MusicStepsMutesAndSavesThroughTheRangeControl()
        {
            // The main menu's music row, as the HUD's menu button shows it.
            _scene.hud.bottomRight.OnShowMainMenuClick();
            var music = UiController.FindPage<MenuPage>().GetComponentInChildren<MusicSetting>();
            var range = music.GetComponent<RangeSetting>();
            // The first load applies the default level and saves nothing.
            Assert.Equal("10", range.valueText.text);
            Assert.Equal(1f, music.music.volume);
            Assert.False(PlayerPrefs.HasKey("settings.music"));
            Assert.False(range.upButton.interactable);
            range.OnUpClick();
            // Pressing up at the top level, 10, changes nothing.
            Assert.Equal(10, music.value);

            range.OnDownClick();
            Assert.Equal("9", range.valueText.text);
            Assert.Equal(0.9f, music.music.volume, 3);
            // Each step is one tenth of full volume and is saved to settings.music.
            Assert.Equal(9, PlayerPrefs.GetInt("settings.music"));

            // Muting keeps the level to come back to, and turns the user's music setting off.
            range.OnMuteClick();
            Assert.Equal("9", range.valueText.text);
            Assert.True(range.mutedIcon.gameObject.activeSelf);
            Assert.Equal(0f, music.music.volume);
            // A muted level is stored negated, -9, so the level survives for unmuting.
            Assert.Equal(-9, PlayerPrefs.GetInt("settings.music"));
            Assert.False(Models.user.settings["music"]);
            Assert.False(Settings.MUSIC.IsEnabled());
            // Pressing up while muted unmutes at the kept level, 9, rather than stepping to 10.
            range.OnUpClick();
            Assert.Equal(9, music.value);
            Assert.True(Settings.MUSIC.IsEnabled());

            // Twelve presses of down from 9 run into the floor at 0. At 0 the down button disables
            // and the control counts as muted, so music turns off.
            for (var i = 0; i < 12; i++)
            {
                range.OnDownClick();
            }
            Assert.Equal(0, music.value);
            Assert.False(range.downButton.interactable);
            Assert.True(range.mutedIcon.gameObject.activeSelf);
            Assert.False(Settings.MUSIC.IsEnabled());
        }

        [Fact]
        public void ConsumedUnitsFlyToTheirTargetOnFrames()
        {
            var overlay = Overlay();
            // The units target must differ from the shop target, or the final position check could
            // not tell them apart.
            var target = overlay.targets[(int)Waypoint.Target.units].position;
            Assert.NotEqual(target, overlay.targets[(int)Waypoint.Target.shop].position);
            Assert.False(overlay.gameObject.activeSelf);

            // The refill uses the units item: 30 units at most, 20 there and 4 in training.
            _scene.hud.middleLeft.OnUnitsClick();
            // Pressing instant recruit consumes the units item and starts the overlay.
            UiController.FindPage<RecruitUnitsPage>().GetComponentInChildren<InstantRecruit>().GetComponentInChildren<Button>().onClick.Invoke();
            Assert.True(overlay.gameObject.activeSelf);
            Assert.Equal(T("animatedOverview_inventory_caption", "item", new Reward { clazz = "units", type = "battle", amount = 1 }.GetCaption()), overlay.caption.text);
            Assert.InRange(overlay.background.color.a, 0.1f, 0.9f);
            // After 22 frames the charges read 6, that is 30 minus 20 minus 4, and the image is
            // back at full scale.
            Host.Frames(22);
            Assert.Equal("6", overlay.itemCharges.text);
            Assert.Equal(1f, overlay.itemImage.transform.localScale.x);
            // Twenty more frames end the animation: the overlay hides with the image at the units
            // target and the background fully transparent.
            Host.Frames(20);
            Assert.False(overlay.gameObject.activeSelf);
            Assert.Equal(target, overlay.itemImage.transform.position);
            Assert.Equal(0f, overlay.background.color.a);
        }

        [Fact]
        public void RewardsShowTheirCaptionAndUnknownClassesThrow()
        {
            var overlay = Overlay();
            var coins = new Reward { clazz = "resource", type = "coin", amount = 100 };
            AnimatedOverlay.Show(coins);
            Assert.Equal(T("animatedOverview_reward_caption"), overlay.caption.text);
            Assert.Equal(coins.GetCaption(), overlay.description.text);
            // After 40 frames the charges show the full 100.
            Host.Frames(40);
            Assert.Equal("100", overlay.itemCharges.text);

            // Showing a reward of an unknown class throws.
            Assert.Throws<InvalidOperationException>(() => AnimatedOverlay.Show(new Reward { clazz = "unknown", type = "x", amount = 1 }));
            // Received entries with no amount are dropped.
            var consumed = new ConsumeInventoryItem.Result
            {
                item = new Reward { clazz = "units", type = "battle", amount = 1 },
                received = new[] { new Reward { clazz = "units", type = "battle", amount = 0 }, new Reward { clazz = "resource", type = "gold", amount = 5 } }
            };
            Assert.Equal(new[] { Waypoint.Target.gold }, Content.For(consumed).animatedItems.Select(i => i.target));
        }

        [Fact]
        public void GroupHappeningWinsShowsTheCount()
        {
            Models.group.DisplayProfile();
            var wins = UiController.FindPage<GroupPageController>().happeningWins;
            // The win count carries a thousands separator, 1,234, under the invariant culture that
            // SceneTests sets.
            Assert.Equal("1,234", wins.GetComponentInChildren<Text>().text);
        }
    }
}
