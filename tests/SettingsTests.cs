using System;
using System.Linq;
using battle;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using models.types;
using prefabs.settings;
using prefabs.ui.fullscreenWindow.group;
using prefabs.ui.overlay.animated;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs 34-36 (audio settings, animated overlay, group event wins) through the example's scene
    /// against the server stand-in.
    /// </summary>
    public sealed class SettingsTests : SceneTests
    {

        public SettingsTests() : base(5) { }

        /// <summary>
        /// A range control on the object of its audio setting, as a settings row holds them.
        /// </summary>
        private static (T setting, RangeSetting range) Row<T>() where T : AAudioSetting
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var setting = go.AddComponent<T>();
            var range = go.AddComponent<RangeSetting>();
            Host.Fill(setting);
            Host.Fill(range);
            go.SetActive(true);
            return (setting, range);
        }

        private AnimatedOverlay Overlay() => _scene.ui.GetComponentInChildren<AnimatedOverlay>(true);

        // Job 34
        [Fact]
        public void MusicStepsMutesAndSavesThroughTheRangeControl()
        {
            var (music, range) = Row<MusicSetting>();
            // The first load applies the default level and saves nothing.
            Assert.Equal("10", range.valueText.text);
            Assert.Equal(1f, music.music.volume);
            Assert.False(PlayerPrefs.HasKey("settings.music"));
            Assert.False(range.upButton.interactable);
            range.OnUpClick();
            Assert.Equal(10, music.value);

            range.OnDownClick();
            Assert.Equal("9", range.valueText.text);
            Assert.Equal(0.9f, music.music.volume, 3);
            Assert.Equal(9, PlayerPrefs.GetInt("settings.music"));

            // Muting keeps the level to come back to, and turns the user's music setting off.
            range.OnMuteClick();
            Assert.Equal("9", range.valueText.text);
            Assert.True(range.mutedIcon.gameObject.activeSelf);
            Assert.Equal(0f, music.music.volume);
            Assert.Equal(-9, PlayerPrefs.GetInt("settings.music"));
            Assert.False(Models.user.settings["music"]);
            Assert.False(Settings.MUSIC.IsEnabled());
            range.OnUpClick();
            Assert.Equal(9, music.value);
            Assert.True(Settings.MUSIC.IsEnabled());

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
        public void SoundLoadsItsStoredLevelAndSetsTheVolume()
        {
            PlayerPrefs.SetInt("settings.sound", 3);
            var (sound, range) = Row<SoundSetting>();
            Assert.Equal(3, sound.value);
            Assert.Equal(0.3f, scene.audio.Sound.source.volume, 3);
            range.OnUpClick();
            Assert.Equal(0.4f, scene.audio.Sound.source.volume, 3);
            Assert.Equal(4, PlayerPrefs.GetInt("settings.sound"));
        }

        // Job 35
        [Fact]
        public void ConsumedUnitsFlyToTheirTargetOnFrames()
        {
            var overlay = Overlay();
            overlay.targets[(int)Waypoint.Target.units].position = new Vector3(300, 40, 0);
            Assert.False(overlay.gameObject.activeSelf);

            // The refill uses the units item: 30 units at most, 20 there and 4 in training.
            var recruit = Host.Create<InstantRecruit>();
            recruit.GetComponentInChildren<Button>().onClick.Invoke();
            Assert.True(overlay.gameObject.activeSelf);
            Assert.Equal(T("animatedOverview_inventory_caption", "item", new Reward { clazz = "units", type = "battle", amount = 1 }.GetCaption()), overlay.caption.text);
            Assert.InRange(overlay.background.color.a, 0.1f, 0.9f);
            Host.Frames(22);
            Assert.Equal("6", overlay.itemCharges.text);
            Assert.Equal(1f, overlay.itemImage.transform.localScale.x);
            Host.Frames(20);
            Assert.False(overlay.gameObject.activeSelf);
            Assert.Equal(new Vector3(300, 40, 0), overlay.itemImage.transform.position);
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
            Host.Frames(40);
            Assert.Equal("100", overlay.itemCharges.text);

            Assert.Throws<InvalidOperationException>(() => AnimatedOverlay.Show(new Reward { clazz = "unknown", type = "x", amount = 1 }));
            // Received entries with no amount are dropped.
            var consumed = new ConsumeInventoryItem.Result
            {
                item = new Reward { clazz = "units", type = "battle", amount = 1 },
                received = new[] { new Reward { clazz = "units", type = "battle", amount = 0 }, new Reward { clazz = "resource", type = "gold", amount = 5 } }
            };
            Assert.Equal(new[] { Waypoint.Target.gold }, Content.For(consumed).animatedItems.Select(i => i.target));
        }

        // Job 36
        [Fact]
        public void GroupHappeningWinsShowsTheCount()
        {
            var wins = Host.Create<GroupHappeningWins>();
            wins.Init(Models.group);
            Assert.Equal("1,234", wins.GetComponentInChildren<Text>().text);
        }
    }
}
