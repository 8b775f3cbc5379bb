/*
 * Opens the map from the town and checks the event region: its colour, icon and countdown in each
 * phase of the happening, and what a tap on it opens or counts. It also checks that the map
 * camera's drag, scroll and pinch keep the field of view and position within bounds. The
 * constructor toggles the map and runs 20 frames before it looks up the camera and region
 * controllers, so every test starts with the map shown. Input goes through the TownTests helpers
 * on the camera controller. SetHappening switches the phase by applying changed model data.
 */
using drataVio;
using drataVio.map;
using drataVio.models;
using drataVio.models.types;
using Newtonsoft.Json.Linq;
using prefabs;
using prefabs.rankings;
using scene.ui;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The map through the example's scene against the server stand-in, the map
    /// toggled on from the town.
    /// </summary>
    public sealed class MapTests : SceneTests
    {
        private readonly MapCameraController _ground;
        private readonly HappeningRegionController _region;

        public MapTests() : base(2)
        {
            _scene.game.ToggleMap();
            Host.Frames(20);
            _ground = _scene.map.GetComponentInChildren<MapCameraController>();
            _region = _scene.map.GetComponentInChildren<HappeningRegionController>();
        }

        /// <summary>
        /// With dragging set, the tap ends a drag and must not reach the region.
        /// </summary>
        private void Tap(bool dragging = false) => TownTests.Tap(_ground, _region.region.gameObject, dragging);

        private void AssertLook(Color color, bool icon, bool countdown)
        {
            Assert.Equal(color, _region.region.color);
            Assert.Equal(new[] { icon, countdown }, new[] { _region.icon.activeSelf, _region.countdown.gameObject.activeSelf });
        }

        private static void SetHappening(string status)
        {
            // Round-tripping all of Models.all through JSON changes only the happening entry. A
            // null status clears it, which gives the no-event phase.
            var all = JObject.FromObject(Models.all);
            // The end 90 s ahead is why a fresh phase counts down from 00:01:30.
            all["happening"] = status == null ? null : new JObject { ["status"] = status, ["dtEnd"] = App.ServerNow.AddSeconds(90) };
            Models.Apply(new JObject { ["all"] = all });
        }

        [Fact]
        public void EventRegionShowsThePhaseAndItsTapCountsTheQuestAndOpensTheRanking()
        {
            Assert.False(_scene.town.gameObject.activeSelf);
            // The seed's event is active for two more hours.
            AssertLook(MapColors.happeningActive, true, true);
            // Only the prefix is compared, so the seconds that pass while the test runs don't
            // matter.
            Assert.StartsWith("01:59:5", _region.countdown.text);

            // One tap steps each open "texas" objective once; a done one stays.
            Tap();
            Assert.Equal(new[] { 1f, 1f }, new[] { Models.user.quests[0].objectives[0].progress, Models.user.quests[2].objectives[0].progress });
            Tap();
            Assert.Equal(new[] { 1f, 2f }, new[] { Models.user.quests[0].objectives[0].progress, Models.user.quests[2].objectives[0].progress });
            Assert.True(Shown<RankingPageController>());
            Assert.Equal(Ranking.Happening, UiController.FindPage<RankingPageController>().ranking);
        }

        [Fact]
        public void EachPhaseHasItsLookAndPage()
        {
            SetHappening("warmup");
            AssertLook(MapColors.happeningWarmup, true, true);
            Assert.Equal("00:01:30", _region.countdown.text);
            // Eleven frames take the countdown down by one second.
            Host.Frames(11);
            Assert.Equal("00:01:29", _region.countdown.text);
            Tap();
            Assert.True(Shown<HappeningWarmupPage>());

            SetHappening("cooldown");
            AssertLook(MapColors.happeningCooldown, true, false);
            Tap();
            Assert.True(Shown<RankingPageController>());

            SetHappening(null);
            AssertLook(MapColors.happeningDefault, false, false);
            Tap();
            Assert.Equal("No event", Dialog.view.title.text);

            // Hidden with the map, the region is not refreshed and its countdown stops.
            SetHappening("active");
            // Toggling here hides the map, so the change to no event made after it must not reach
            // the region.
            _scene.game.ToggleMap();
            SetHappening(null);
            Host.Frames(11);
            Assert.Equal(MapColors.happeningActive, _region.region.color);
            Assert.Equal("00:01:30", _region.countdown.text);
        }

        [Fact]
        public void CameraDragsAndZoomsWithinBoundsAndHandsTapsToTheMap()
        {
            var camera = _ground.camera;
            // Dragging by a negative amount on x and z pushes the camera past both bounds at once.
            void Drag(float by) => TownTests.Drag(_ground, new Vector3(-by, 0, -by));
            void Scroll(float by) => TownTests.Scroll(_ground, by, Screen.safeArea.center);

            // Zoomed out (68) the camera keeps within x 20 and y 6, zoomed in (22) within 100 and 60.
            Assert.Equal(68, camera.fieldOfView);
            Drag(100);
            Assert.Equal(new Vector3(20, 6, 0), camera.transform.localPosition);
            Scroll(100);
            Assert.Equal(22, camera.fieldOfView);
            Drag(200);
            Assert.Equal(new Vector3(100, 60, 0), camera.transform.localPosition);
            Scroll(-100);
            Assert.Equal(68, camera.fieldOfView);
            Assert.Equal(new Vector3(20, 6, 0), camera.transform.localPosition);

            // Two fingers 200 apart spread to 400: the field of view halves.
            TownTests.Pinch(_ground, 440, 640, 840);
            // Compared to three decimals: 68 halves to 34 as the finger spread doubles.
            Assert.Equal(34, camera.fieldOfView, 3);

            // A tap that ends a drag is no tap.
            Tap(true);
            Assert.False(Shown<RankingPageController>());
            Tap();
            Assert.True(Shown<RankingPageController>());
        }
    }
}
