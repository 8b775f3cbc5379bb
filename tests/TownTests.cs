using System;
using System.Linq;
using drataVio.animations;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.scene;
using drataVio.town;
using drataVio.town.props;
using scene;
using scene.transitions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The town through the example's scene against the server stand-in.
    /// </summary>
    public sealed class TownTests : SceneTests
    {

        public TownTests() : base(20) { }

        /// <summary>
        /// A pointer at the screen point whose ray hits the object at the world origin.
        /// </summary>
        private static PointerEventData Pointer(GameObject hit, Vector2 screen = default)
        {
            var e = new PointerEventData(EventSystem.current) { position = screen, pressPosition = screen };
            e.pointerCurrentRaycast = e.pointerPressRaycast = new RaycastResult { gameObject = hit };
            return e;
        }

        private BuildingController Building(string type) => _scene.town.buildingList.First(b => b.tag == type);

        private WaresIcon Icon(string type) =>
            (Building(type) as WareBuildingController)?.waresIcon ?? ((TransportBuildingController) Building(type)).waresIcon;

        private bool[] FirstDecorations() => _scene.town.townDecorations.Take(3).Select(d => d.gameObject.activeSelf).ToArray();

        /// <summary>
        /// Builds the building's next level at once.
        /// </summary>
        private static void Upgrade(string type)
        {
            new UpgradeBuilding(null, Models.town.buildings[type]).Run();
            new FinishNext(null, Models.town.buildings[type].GetNext().nextID).Run();
        }

        /// <summary>
        /// A tap on the object through the camera's click handler, at the end of a drag or not.
        /// </summary>
        internal static void Tap(IPointerClickHandler ground, GameObject go, bool dragging = false)
        {
            var e = Pointer(go);
            e.dragging = dragging;
            ground.OnPointerClick(e);
        }

        private void Tap(GameObject go, bool dragging = false) => Tap(_scene.town.cameraController, go, dragging);

        private static Vector3 GroundUnder(Camera camera, Vector2 screen) =>
            new Plane(Vector3.up, Vector3.zero).GetIntersection(camera.ScreenPointToRay(screen));

        /// <summary>
        /// One finger drags the ground from its origin to the given point.
        /// </summary>
        internal static PointerEventData Drag(Component ground, Vector3 to)
        {
            var input = ground.GetComponent<PinchAndDragInput>();
            var e = Pointer(input.gameObject);
            input.OnBeginDrag(e);
            e.pointerCurrentRaycast = new RaycastResult { gameObject = input.gameObject, worldPosition = to };
            input.OnDrag(e);
            input.OnEndDrag(e);
            return e;
        }

        internal static void Scroll(IScrollHandler ground, float delta, Vector2 screen) =>
            ground.OnScroll(new PointerEventData(EventSystem.current) { position = screen, scrollDelta = new Vector2(0, delta) });

        /// <summary>
        /// Two fingers at x1 and x2 (y 960), the second moving to x3.
        /// </summary>
        internal static void Pinch(Component ground, float x1, float x2, float x3)
        {
            var input = ground.GetComponent<PinchAndDragInput>();
            var first = Pointer(ground.gameObject, new Vector2(x1, 960));
            var second = Pointer(ground.gameObject, new Vector2(x2, 960));
            input.OnBeginDrag(first);
            input.OnBeginDrag(second);
            second.position = new Vector2(x3, 960);
            input.OnDrag(second);
            input.OnEndDrag(second);
            input.OnEndDrag(first);
        }

        [Fact]
        public void CameraPansAndZoomsWithinBoundsAndHandsTapsToTheTown()
        {
            var ground = _scene.town.cameraController;
            var camera = ground.camera;
            Assert.Equal(12, camera.fieldOfView);

            // Dragging the ground 100 to the left moves the camera right up to the clamp box of
            // field of view 12 (x at most 18).
            Drag(ground, new Vector3(-100, 0, 0));
            Assert.Equal(18, camera.transform.localPosition.x, 3);

            // The ground under the pointer stays under it while scrolling.
            var screen = new Vector2(300, 600);
            var before = GroundUnder(camera, screen);
            Scroll(ground, 2, screen);
            Assert.Equal(10, camera.fieldOfView);
            Assert.Equal(before.x, GroundUnder(camera, screen).x, 2);
            Assert.Equal(before.z, GroundUnder(camera, screen).z, 2);

            // Two fingers 400 apart spread to 800: the field of view halves.
            Pinch(ground, 340, 740, 1140);
            Assert.Equal(5, camera.fieldOfView, 3);
            // Zoomed in to 4, the box is 72 x 44 around (-2, 5); zoomed out to 13, it is 36 x 22,
            // and the camera is pulled back into it.
            Scroll(ground, 100, Screen.safeArea.center);
            Assert.Equal(4, camera.fieldOfView);
            Drag(ground, new Vector3(-100, 0, -100));
            Assert.Equal(new Vector3(34, 27, 0), camera.transform.localPosition);
            Scroll(ground, -100, Screen.safeArea.center);
            Assert.Equal(13, camera.fieldOfView);
            Assert.Equal(new Vector3(16, 16, 0), camera.transform.localPosition);
            // A locked camera cancels the gesture.
            var at = camera.transform.localPosition;
            ground.SetState(new CameraState(at, camera.transform.localRotation, 5, 0, true));
            Assert.Null(Drag(ground, new Vector3(-100, 0, 0)).pointerDrag);
            Assert.Equal(at, camera.transform.localPosition);
            ground.SetState(new CameraState(camera.transform.localPosition, camera.transform.localRotation, 5, 0));
            Host.Frame();

            // A tap on a building selects it and opens its menu; a tap that ends a drag does not.
            Tap(Building("telegraph").model, true);
            Assert.False(Building("telegraph").selection.activeSelf);
            Tap(Building("telegraph").model);
            Assert.True(Building("telegraph").selection.activeSelf);
            Assert.True(_scene.hud.buildingMenu.gameObject.activeSelf);
        }

        [Fact]
        public void TownViewFollowsTheTownAndRoutesTaps()
        {
            var doc = Building("doc");
            Assert.True(doc.forSaleIcon.activeSelf);
            Assert.False(doc.model.activeSelf);
            Upgrade("doc");
            Assert.True(doc.model.activeSelf);
            Assert.False(doc.forSaleIcon.activeSelf);

            Tap(Building("fur").forSaleIcon.transform.GetChild(0).gameObject);
            Assert.True(Building("fur").selection.activeSelf);
            Assert.True(_scene.hud.buildingMenu.gameObject.activeSelf);

            Tap(Controllers.specialEvents.xmas.transform.Find("event").gameObject);
            Assert.True(Shown<prefabs.specialEvents.XmasEventPage>());

            Tap(_scene.town.cameraController.gameObject);
            Assert.False(Building("fur").selection.activeSelf);
            Assert.False(_scene.hud.buildingMenu.gameObject.activeSelf);
        }

        [Fact]
        public void VisitShowsTheOwnersTownAndIgnoresModelChanges()
        {
            var visited = new UserProfile { name = "Doc", builtBuildings = new[] { "doc" }, townDecorations = new[] { 2 } };
            Transitions.PanTo(new TownController.VisitState(visited));
            Assert.Same(visited, _scene.town.GetOwner());
            // The camera leaves out the layers 8 and 9 (ignoreDuringVisit, ignoreDuringVisitAndIntro).
            var camera = _scene.town.cameraController.camera;
            Assert.Equal(~0x300, camera.cullingMask);
            Assert.True(Building("doc").model.activeSelf);
            Assert.False(Building("telegraph").model.activeSelf);
            Assert.False(Building("doc").forSaleIcon.activeSelf);
            Assert.Equal(new[] { false, true, false }, FirstDecorations());
            _scene.town.UpdateOwner(new UserProfile { townDecorations = new[] { 3 } });
            Assert.Equal(new[] { false, false, true }, FirstDecorations());

            // A change of the user's town does not show while visiting; buildings stay locked.
            Upgrade("fur");
            Assert.False(Building("fur").model.activeSelf);
            Tap(Building("doc").model);
            Assert.False(Building("doc").selection.activeSelf);

            Transitions.PanTo(new TownController.DefaultState());
            Assert.True(Building("fur").model.activeSelf);
            Assert.True(Building("telegraph").model.activeSelf);
            Assert.Equal(new[] { true, false }, FirstDecorations().Take(2));
            Assert.Equal(-1, camera.cullingMask);
            // The seed's user takes part in the Christmas event only.
            Assert.True(Controllers.specialEvents.xmas.gameObject.activeSelf);
            Assert.False(Controllers.specialEvents.easter.gameObject.activeSelf);
        }

        [Fact]
        public void WareAndTransportBuildingsShowTheirWaresIcons()
        {
            // bakery and tailor hold more than 1% of the money production (10), housing holds 2;
            // cattle and wood have arrived, gold is still on its way, fur has no transport.
            Assert.Equal(new[] { true, true, false, true, true, false, false },
                new[] { "bakery", "tailor", "housing", "cattle", "wood", "gold", "fur" }.Select(type => Icon(type).gameObject.activeSelf));
            Assert.True(Icon("bakery")._isRotating);
            Assert.Equal((Color) new Color32(74, 255, 33, 50), Icon("bakery").haloGlow.startColor);
        }

        [Fact]
        public void WaresIconTapCollectsMoneyAndUnloadsTransports()
        {
            var ani = _scene.ui.GetComponentInChildren<TransferWaresAni>(true);
            var bakery = Icon("bakery");
            _scene.town.ProcessTouch(new Vector2(10, 10), bakery.gameObject);
            Assert.Equal(5000, Models.town.wares.money);
            Host.Frames(5);
            Assert.Equal(5400, Models.town.wares.money);
            Assert.Equal("+400", ani.label.text);
            Assert.False(bakery.gameObject.activeSelf);

            // The cattle transport's 300 fit; of the wood transport's 500 only 200 do.
            var cattle = Icon("cattle");
            cattle.OnClick(Vector2.zero);
            Assert.Equal(400, Models.town.wares.cattle);
            Assert.False(cattle.gameObject.activeSelf);
            Assert.False(Dialog.view.gameObject.activeSelf);
            Icon("wood").OnClick(Vector2.zero);
            Assert.Equal(2000, Models.town.wares.wood);
            Assert.Equal("200 of 500 wood unloaded: the storage is full.", Dialog.view.text.text);
        }

        [Fact]
        public void WaresIconTapOnAFullStoreShowsStorageFull()
        {
            var tailor = Icon("tailor");
            Models.town.wares.money = Models.town.maxWares.money;
            ((WareBuildingController) Building("tailor")).AdjustWaresIcon("tailor");
            // Red for a full store; a building at its most wares stops spinning.
            Assert.Equal((Color) new Color32(255, 0, 0, 50), tailor.haloGlow.startColor);
            Assert.False(tailor._isRotating);
            tailor.OnClick(Vector2.zero);
            Host.Frames(5);
            Assert.Equal(20000, Models.town.wares.money);
            Assert.Equal(300, Models.wares.buildings["tailor"]);
            Assert.Equal("Storage full", Dialog.view.title.text);
        }

        [Fact]
        public void TownLifeRunsOnFrames()
        {
            var life = _scene.town.hideDuringBattle[0];
            var citizen = life.GetComponentInChildren<CitizenController>();
            var rider = life.GetComponentInChildren<Walk>();
            Assert.True(citizen.animator.GetBool("walk"));
            var riderAt = new System.Collections.Generic.List<Vector3>();
            var xs = Enumerable.Range(0, 100).Select(_ => { Host.Frame(); riderAt.Add(rider.transform.position); return citizen.transform.position.x; }).ToList();
            // The rider passes each of its waypoints.
            Assert.All(rider.Waypoints, w => Assert.Contains(riderAt, p => Vector3.Distance(p, w.position) < 1));
            // Within sqrt(1.5) of a waypoint (at 0 and 10) the citizen heads for the other one.
            Assert.InRange(xs.Max(), 10 - Math.Sqrt(1.5), 10);
            Assert.InRange(xs.Min(), 0, Math.Sqrt(1.5));

            // The cow and the horse pick a look within 15 s, and again after each animation.
            var cow = life.GetComponentInChildren<CowBullController>();
            var horse = life.GetComponentInChildren<HorseController>();
            Host.Frames(151);
            Assert.Contains(true, cow.animator.parameters.Values);
            Assert.Contains(true, horse.animator.parameters.Values);
            cow.animator.parameters.Clear();
            new AnimationExitBehaviour().OnStateExit(cow.animator, default, 0);
            Host.Frames(151);
            Assert.NotEmpty(cow.animator.parameters);

            // The train waits 45 to 180 s, then runs from start to end in 1 / speed seconds.
            var train = life.GetComponentInChildren<TrainSystem>();
            Assert.False(train.train.activeSelf);
            var seen = 0f;
            for (var i = 0; i < 200 && seen < 50; i++)
            {
                Host.Frame(1);
                if (train.train.activeSelf) seen = train.train.transform.position.x;
            }
            Assert.InRange(seen, 50, 100);
            Host.Frames(12, 1);
            Assert.False(train.train.activeSelf);
        }
    }
}
