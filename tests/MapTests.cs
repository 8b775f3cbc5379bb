using System;
using System.Globalization;
using drataVio;
using drataVio.core;
using drataVio.map;
using drataVio.models;
using drataVio.scene;
using Newtonsoft.Json.Linq;
using Example;
using prefabs;
using prefabs.rankings;
using scene;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs 25-26 (the map) through the example's scene against the server stand-in.
    /// </summary>
    public sealed class MapTests : IDisposable
    {
        private readonly ServerFixture _server;
        private readonly MainScene _scene;
        private readonly MapCameraController _camera;
        private readonly HappeningRegionController _region;

        public MapTests()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            _scene = MainScene.Build();
            _server = new ServerFixture();
            Host.Frames(20);
            _scene.game.ToggleMap();
            Host.Frames(20);
            _camera = _scene.map.GetComponentInChildren<MapCameraController>();
            _region = _scene.map.GetComponentInChildren<HappeningRegionController>();
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        private void Tap(GameObject go, bool dragging = false)
        {
            var e = TownTests.Pointer(go, Vector3.zero);
            e.dragging = dragging;
            _camera.OnPointerClick(e);
        }

        /// <summary>
        /// An answer from the server carrying the All model with that event phase.
        /// </summary>
        private static void Apply(drataVio.models.types.Happening.Status? status)
        {
            var all = JObject.FromObject(Models.all);
            all["happening"] = status == null ? null : JObject.FromObject(new All.Happening { status = status.Value, dtEnd = App.ServerNow.AddSeconds(90) });
            Models.Apply(new JObject { ["all"] = all });
        }

        // Job 25
        [Fact]
        public void EventRegionShowsThePhaseAndItsTapOpensThePhasesPage()
        {
            // The seed's event is active for two more hours.
            Assert.Equal(MapColors.happeningActive, _region.region.color);
            Assert.True(_region.icon.activeSelf);
            Assert.Equal(Utilities.FormatTime((Models.all.happening.dtEnd - App.ServerNow).TotalSeconds), _region.countdown.text);
            Assert.StartsWith("01:59:", _region.countdown.text);

            Tap(_region.region.gameObject);
            Assert.Equal(1, Models.user.quests[0].objectives[0].progress);
            Assert.Same(drataVio.models.types.Ranking.Happening, UiPage<RankingPageController>().ranking);
            Assert.True(UiPage<RankingPageController>().gameObject.activeSelf);

            Apply(drataVio.models.types.Happening.Status.warmup);
            Assert.Equal(MapColors.happeningWarmup, _region.region.color);
            Assert.Equal("00:01:30", _region.countdown.text);
            Host.Frames(25);
            Assert.Equal("00:01:28", _region.countdown.text);
            Tap(_region.gameObject);
            Assert.True(UiPage<HappeningWarmupPage>().gameObject.activeSelf);
            // A tap that ends a drag opens nothing.
            Window.HideSilently();
            Tap(_region.gameObject, true);
            Assert.False(UiPage<HappeningWarmupPage>().gameObject.activeSelf);

            // A hidden map's region does not follow; shown again, it catches up.
            _scene.map.SetActive(false);
            Apply(drataVio.models.types.Happening.Status.cooldown);
            Assert.Equal(MapColors.happeningWarmup, _region.region.color);
            _scene.map.SetActive(true);
            Assert.Equal(MapColors.happeningCooldown, _region.region.color);
            Assert.True(_region.icon.activeSelf);
            Assert.False(_region.countdown.gameObject.activeSelf);

            Apply(null);
            Host.Frames(20);
            Assert.Equal(MapColors.happeningDefault, _region.region.color);
            Assert.False(_region.icon.activeSelf);
            Tap(_region.gameObject);
            Assert.Equal(Models.i18n.Get("happening.inactive.title"), Dialog.view.title.text);
            Assert.True(Dialog.view.gameObject.activeSelf);
        }

        private T UiPage<T>() where T : Component
        {
            return Array.Find(_scene.ui.pages, p => p.GetComponent<T>()).GetComponent<T>();
        }

        // Job 26
        [Fact]
        public void MapCameraDragsAndZoomsWithinBoundsByFieldOfView()
        {
            var camera = _camera.camera;
            Assert.Equal(68, camera.fieldOfView);
            var rig = camera.transform.parent;
            var start = camera.transform.localPosition;

            // Zoomed out, x stays within [-20, 20].
            var drag = TownTests.Pointer(_camera.gameObject, Vector3.zero);
            _camera.OnBeginDrag(drag);
            drag.pointerCurrentRaycast = new RaycastResult { gameObject = _camera.gameObject, worldPosition = new Vector3(-500, 0, 0) };
            _camera.OnDrag(drag);
            Assert.Equal(20, camera.transform.localPosition.x, 3);

            // Spreading the fingers to four times their distance zooms in to the narrowest 22; x
            // may then reach 100.
            var input = _camera.GetComponent<PinchAndDragInput>();
            var first = TownTests.Pointer(_camera.gameObject, Vector3.zero, new Vector2(440, 960));
            var second = TownTests.Pointer(_camera.gameObject, Vector3.zero, new Vector2(640, 960));
            input.OnBeginDrag(first);
            input.OnBeginDrag(second);
            second.position = new Vector2(1240, 960);
            input.OnDrag(second);
            Assert.Equal(22, camera.fieldOfView);
            input.OnEndDrag(second);
            input.OnEndDrag(first);
            _camera.OnBeginDrag(drag = TownTests.Pointer(_camera.gameObject, Vector3.zero));
            drag.pointerCurrentRaycast = new RaycastResult { gameObject = _camera.gameObject, worldPosition = new Vector3(-500, 0, 0) };
            _camera.OnDrag(drag);
            Assert.Equal(100, camera.transform.localPosition.x, 3);

            // Scrolling out to 68 pulls it back into [-20, 20].
            _camera.OnScroll(new PointerEventData(EventSystem.current) { position = Screen.safeArea.center, scrollDelta = new Vector2(0, -100) });
            Assert.Equal(68, camera.fieldOfView);
            Assert.Equal(20, camera.transform.localPosition.x, 3);
        }
    }
}
