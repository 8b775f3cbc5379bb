using System;
using System.Linq;
using System.Reflection;
using battle;
using drataVio;
using drataVio.map;
using drataVio.scene.ui;
using drataVio.town;
using prefabs;
using prefabs.battleGuide;
using prefabs.group;
using prefabs.menu;
using prefabs.profile;
using prefabs.rankings;
using prefabs.specialEvents;
using prefabs.ui.overlay.animated;
using scene;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The main scene's objects as the engine would load them, wired with the engine stand-in.
    /// The town stays inactive until App has loaded the models; the map until it is toggled.
    /// </summary>
    public sealed class MainScene
    {
        /// <summary>
        /// The town's buildings (the tag of each is its type); the outposts are transport
        /// buildings, the producers ware buildings.
        /// </summary>
        public static readonly string[] BUILDINGS = { "telegraph", "barracks", "defense", "shootingrange", "doc", "energy", "moneyDepot" };
        public static readonly string[] WARE_BUILDINGS = { "bakery", "tailor", "housing" };
        public static readonly string[] TRANSPORT_BUILDINGS = { "cattle", "gold", "fur", "wood" };
        /// <summary>
        /// The unit types, one prefab and one position per party each.
        /// </summary>
        public static readonly string[] UNITS = { "trooper", "engineer", "support", "assault", "recon", "specops", "guard" };
        public static readonly string[] BOOSTERS = { "powerOffensive", "healthOffensive", "powerDefensive", "healthDefensive" };
        public static readonly int[] DECORATIONS = { 1, 2, 3, 4, 5, 6 };

        /// <summary>
        /// The pages that Window.Show and Fullscreen.Show open.
        /// </summary>
        private static readonly Type[] PAGES =
        {
            typeof(NextListPage), typeof(RecruitUnitsPage), typeof(MoneyPage), typeof(RanksPage),
            typeof(BuildingUpgradePage), typeof(HappeningWarmupPage),
            typeof(XmasEventPage), typeof(XmasBossDetailsPage), typeof(EasterEventPage),
            typeof(EasterBossDetailsPage), typeof(HalloweenEventPage), typeof(HalloweenBossDetailsPage),
            typeof(MenuPage), typeof(Shop), typeof(GroupPageController), typeof(Quests), typeof(Training),
            typeof(OutpostsPageController), typeof(RankingPageController), typeof(AchievementsPageController),
            typeof(BattleGuide), typeof(MedalsPageController), typeof(MyProfilePageController),
            typeof(AvatarPageController), typeof(PvpPage)
        };

        public App app;
        public GameController game;
        public UiController ui;
        public MainHUD hud;
        public TownController town;
        public GameObject map;

        /// <summary>
        /// Starts from an empty engine (Host.Reset) and builds the scene; the first Host.Frame
        /// starts the game.
        /// </summary>
        public static MainScene Build()
        {
            Host.Reset();
            var s = new MainScene();
            s.BuildUi();
            s.BuildTown();
            s.BuildMap();

            var appGo = Root("App");
            s.app = appGo.AddComponent<App>();
            s.app.town = s.town;
            s.app.specialEvents = s.town.GetComponentInChildren<SpecialEvents>(true);
            s.app.audioSource = appGo.AddComponent<AudioSource>();
            s.game = appGo.AddComponent<GameController>();
            s.game.map = s.map;

            s.hud.gameObject.SetActive(true);
            s.ui.gameObject.SetActive(true);
            appGo.SetActive(true);
            return s;
        }

        private void BuildUi()
        {
            hud = Make<MainHUD>(null, "HUD");
            foreach (var part in new Component[] { hud.topLeft, hud.topRight, hud.middleLeft, hud.bottomLeft, hud.bottomRight })
            {
                Host.Fill(part);
            }
            foreach (var flyer in new[] { hud.topLeft.moneyFlyer, hud.topLeft.coinsFlyer, hud.topRight.cattleFlyer, hud.topRight.goldFlyer, hud.topRight.furFlyer, hud.topRight.woodFlyer })
            {
                Host.Fill(flyer);
                flyer.SetActive(false);
            }
            // The buttons hidden during the intro.
            foreach (var name in new[] { "build", "nextList" })
            {
                Make<DisableDuringIntro>(hud.bottomLeft.transform, name);
            }
            foreach (var name in new[] { "menu", "pvp", "shop", "toggleMap" })
            {
                Make<DisableDuringIntro>(hud.bottomRight.transform, name);
            }
            hud.bottomRight.mapSprite = Resources.Load<Sprite>("hud/map");
            hud.bottomRight.townSprite = Resources.Load<Sprite>("hud/town");
            var headUpDisplay = hud.gameObject.AddComponent<HeadUpDisplay>();
            headUpDisplay.main = hud;
            hud.Show(HUDPart.NONE);

            ui = Make<UiController>(null, "UI", false);
            ui.hud = headUpDisplay;
            ui.overlays = Make<Overlay>(ui.transform, "overlay");
            // The build overlay: a row per building (named by its type) and the decorations.
            var build = ui.overlays.build.transform;
            var rows = Make<BuildPageItems>(build, "buildings");
            rows.buildItems = BUILDINGS.Concat(WARE_BUILDINGS).Concat(TRANSPORT_BUILDINGS).Select(type => Make<BuildItem>(rows.transform, type)).ToArray();
            var decorations = Make<DecorationPage>(build, "decorations", false);
            decorations.prefab = Host.Prefab<DecorationItem>();
            Host.Fill(decorations);
            ui.overlays.build.SetActive(false);
            // The items' waypoints, one per target.
            var animated = Make<AnimatedOverlay>(ui.transform, "animatedOverlay");
            animated.targets = Enum.GetNames(typeof(Waypoint.Target)).Select(target => Child(animated.transform, target).transform).ToArray();
            ui.dialog = Make<DialogView>(ui.transform, "dialog");
            ui.dialog.SetActive(false);
            ui.pages = PAGES.Select(type =>
            {
                var page = new GameObject(type.Name);
                page.SetActive(false);
                page.transform.SetParent(ui.transform, false);
                var c = page.AddComponent(type);
                Host.Fill(c);
                Parts(c);
                Make<Text>(page.transform, "title").text = type.Name;
                return page;
            }).ToArray();
        }

        /// <summary>
        /// The pages' parts as their prefabs hold them: nested parts, parts that point back at
        /// their page, prefabs.
        /// </summary>
        private static void Parts(Component page)
        {
            switch (page)
            {
                case BuildingUpgradePage upgrade:
                    FillParts(upgrade.item);
                    break;
                case MyProfilePageController profile:
                    FillParts(profile);
                    // Three tiles, as many as the default achievements.
                    var latest = profile.profileAchievements.transform;
                    profile.profileAchievements.latestAchievements = Enumerable.Range(0, 3).Select(i => Make<ProfileAchievement>(latest, "latest" + i)).ToArray();
                    break;
                case AvatarPageController avatar:
                    foreach (var part in new Component[] { avatar.avatarChange.controller, avatar.itemBox.pageController, avatar.cartItemList.pageController, avatar.itemBox.avatarItemPrefab, avatar.cartItemList.cartItemPrefab })
                    {
                        UnityEngine.Object.Destroy(part.gameObject);
                    }
                    avatar.avatarChange.controller = avatar.itemBox.pageController = avatar.cartItemList.pageController = avatar;
                    avatar.itemBox.avatarItemPrefab = Host.Prefab<AvatarItemController>();
                    avatar.cartItemList.cartItemPrefab = Host.Prefab<CartItemController>();
                    break;
                case MedalsPageController medals:
                    medals.medalPrefab.gameObject.AddComponent<CanvasGroup>();
                    break;
            }
        }

        /// <summary>
        /// Fills the parts under c one level deeper.
        /// </summary>
        private static void FillParts(Component c)
        {
            foreach (var part in c.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Host.Fill(part);
            }
        }

        private void BuildTown()
        {
            town = Make<TownController>(null, "Town", false);
            var t = town.transform;
            town.cameraController = Make<TownCameraController>(t, "ground", false);
            town.cameraController.town = town;
            town.cameraController.camera = Camera(t);
            town.buildingList = BUILDINGS.Select(type => Building<BuildingController>(t, type))
                .Concat(WARE_BUILDINGS.Select(type => Building<WareBuildingController>(t, type)))
                .Concat(TRANSPORT_BUILDINGS.Select(type => Building<TransportBuildingController>(t, type)))
                .ToArray();
            town.hideDuringBattle = new[] { Child(t, "townLife") };
            town.showDuringBattle = new[] { Child(t, "battleField") };
            town.showDuringBattle[0].SetActive(false);
            town.townDecorations = DECORATIONS.Select(id =>
            {
                var decoration = Make<DecorationController>(t, "decoration" + id);
                decoration.id = id;
                return decoration;
            }).ToArray();
            town.meshCombiner = Make<MeshCombiner>(t, "meshCombiner");
            // Prefabs wait under an inactive root, as assets do.
            var prefabs = Root("Prefabs").transform;
            var units = UNITS.Select(type => Make<UnitController>(prefabs, type)).ToArray();
            var unitUi = Make<UnitUiController>(prefabs, "unitUi");
            town.battleController = Battle<TownBattleController>(t, "battle", units, unitUi);
            town.halloweenBattleController = Battle<SpecialEventBattleController>(t, "halloweenBattle", units, unitUi);
            town.xmasBattleController = Battle<SpecialEventBattleController>(t, "xmasBattle", units, unitUi);
            town.easterBattleController = Battle<SpecialEventBattleController>(t, "easterBattle", units, unitUi);
            Make<SpecialEvents>(t, "specialEvents");
        }

        private void BuildMap()
        {
            var mapController = Make<MapController>(null, "Map", false);
            map = mapController.gameObject;
            var ground = Make<MapCameraController>(map.transform, "ground", false);
            ground.gameObject.AddComponent<PinchAndDragInput>();
            ground.map = mapController;
            // The camera looks down on the map's ground from 100 above it.
            var rig = Child(map.transform, "cameraRig").transform;
            rig.localPosition = new Vector3(0, 100, 0);
            rig.localRotation = Quaternion.Euler(90, 0, 0);
            ground.camera = Camera(rig);
            mapController.cameraController = ground;
            var region = Make<HappeningRegionController>(map.transform, "happening");
            Host.Fill(region.region);
        }

        private static T Building<T>(Transform town, string type) where T : BuildingController
        {
            var building = Make<T>(town, type);
            building.tag = type;
            building.model.tag = "building";
            Child(building.forSaleIcon.transform, "icon").tag = "forSaleIcon";
            var icon = building.GetType().GetField("waresIcon")?.GetValue(building) as WaresIcon;
            if (icon)
            {
                icon.buildingType = type;
                icon.tag = "waresIcon";
            }
            return building;
        }

        private static T Battle<T>(Transform town, string name, UnitController[] units, UnitUiController unitUi) where T : ABattleController
        {
            var battle = Make<T>(town, name, false);
            battle.unitPrefabs = units;
            battle.unitUiPrefab = unitUi;
            battle.attackerPositions = Positions(battle.transform, "attacker");
            battle.defenderPositions = Positions(battle.transform, "defender");
            foreach (var overlay in new[] { "attackerOverlay", "defenderOverlay" })
            {
                var o = Make<BattlePartyOverlayController>(battle.transform, overlay, false);
                typeof(BattlePartyOverlayController).GetField("boosterIcons", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(o, BOOSTERS.Select(type => Make<BoosterIcon>(o.transform, type)).ToArray());
                typeof(T).GetField(overlay).SetValue(battle, o);
            }
            Host.Fill(battle);
            // The party overlays' nested parts (logos and their images) as their prefabs hold them.
            for (var depth = 0; depth < 2; depth++)
            {
                foreach (var part in battle.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    Host.Fill(part);
                }
            }
            return battle;
        }

        private static PositionController[] Positions(Transform battle, string party)
        {
            return UNITS.Select((_, i) =>
            {
                var position = Make<PositionController>(battle, party + i);
                position.transform.localPosition = new Vector3(i * 2, 0, party == "attacker" ? 10 : 0);
                return position;
            }).ToArray();
        }

        private static Camera Camera(Transform parent)
        {
            var camera = Child(parent, "camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            return camera;
        }

        private static GameObject Root(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        private static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// An object with T, its null fields filled as a prefab holds them (unless the caller
        /// wires fields that point back into the scene).
        /// </summary>
        private static T Make<T>(Transform parent, string name, bool fill = true) where T : Component
        {
            // Only roots start inactive; children wait for their root.
            var go = parent ? Child(parent, name) : Root(name);
            var c = go.AddComponent<T>();
            if (fill)
            {
                Host.Fill(c);
            }
            return c;
        }
    }
}
