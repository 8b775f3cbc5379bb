using System;
using System.Linq;
using System.Reflection;
using battle;
using drataVio;
using drataVio.map;
using drataVio.scene.ui;
using drataVio.town;
using drataVio.town.props;
using prefabs;
using prefabs.battleGuide;
using prefabs.group;
using prefabs.menu;
using prefabs.profile;
using prefabs.rankings;
using prefabs.settings;
using prefabs.specialEvents;
using prefabs.ui.overlay.animated;
using scene;
using scene.ui;
using UnityEngine;
using UnityEngine.AI;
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
        /// The unit types with a battle guide chapter and a damage column.
        /// </summary>
        private static readonly string[] GUIDE_UNITS = { "trooper", "engineer", "support", "assault", "recon", "specops" };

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
            // The music plays on the App's object; the menu's music row sets its volume.
            s.ui.GetComponentInChildren<MusicSetting>(true).music = Child(appGo.transform, "music").AddComponent<AudioSource>();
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
            // The items' waypoints, one per target, in a row along the top of the screen.
            var animated = Make<AnimatedOverlay>(ui.transform, "animatedOverlay");
            animated.targets = Enum.GetNames(typeof(Waypoint.Target)).Select((target, i) =>
            {
                var waypoint = Child(animated.transform, target).transform;
                waypoint.localPosition = new Vector3(80 * i, 1800, 0);
                return waypoint;
            }).ToArray();
            Make<TransferWaresAni>(ui.transform, "transferWaresAni");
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
            // The upgrade buttons hold their Button on their own object, as their prefab does.
            foreach (var button in ui.GetComponentsInChildren<UpgradeButton2>(true).Append(decorations.prefab.btnUpgrade))
            {
                UnityEngine.Object.Destroy(button.button.gameObject);
                button.button = button.gameObject.AddComponent<Button>();
                Host.Fill(button.button);
            }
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
                    // The tile starts unmarked with the plain border, the cart row hidden.
                    avatar.itemBox.avatarItemPrefab = Host.Prefab<AvatarItemController>();
                    avatar.itemBox.avatarItemPrefab.activeIcon.gameObject.SetActive(false);
                    avatar.itemBox.avatarItemPrefab.border.color = new Color(0, 0, 0);
                    avatar.cartItemList.cartItemPrefab = Host.Prefab<CartItemController>();
                    avatar.cartItemList.cartItemPrefab.gameObject.SetActive(false);
                    break;
                case MenuPage menu:
                    // The audio settings rows, each setting with its range control on its object.
                    foreach (var row in new AAudioSetting[] { Make<SoundSetting>(menu.transform, "sound", false), Make<MusicSetting>(menu.transform, "music", false) })
                    {
                        Host.Fill(row.gameObject.AddComponent<RangeSetting>());
                    }
                    break;
                case MedalsPageController medals:
                    medals.medalPrefab.gameObject.AddComponent<CanvasGroup>();
                    break;
                case BattleGuide guide:
                    Guide(guide);
                    break;
                case RecruitUnitsPage recruit:
                    Make<InstantRecruit>(recruit.transform, "instantRecruit");
                    break;
            }
        }

        /// <summary>
        /// The battle guide's parts as its prefab holds them: a damage column and a unit prefab per
        /// unit type, the chapters' screens (hidden) and the booster hints by name, five places a
        /// side for the staged fights on a stage beside the page, which stays active when the page
        /// closes.
        /// </summary>
        private static void Guide(BattleGuide guide)
        {
            var content2D = Get<BattleGuideContent2D>(guide, "content2D");
            var screens = Get<BattleGuideScreens>(content2D, "guideScreens");
            Host.Fill(screens);
            foreach (var matrix in new[] { Get<DamageMatrix>(content2D, "damageMatrix"), Get<DamageMatrix>(screens, "matrixForAssault"), Get<DamageMatrix>(screens, "matrixForRecon") })
            {
                matrix.icons = GUIDE_UNITS.Select(type => Make<DamageMatrixIcon>(matrix.transform, type)).ToArray();
                foreach (var icon in matrix.icons)
                {
                    icon.unitType = icon.name;
                }
            }
            Set(content2D, "damageIcons", GUIDE_UNITS.Select(type => Make<CanvasGroup>(content2D.transform, type)).ToArray());
            Set(screens, "boosterHints", BOOSTERS.Select(type => Make<Text>(screens.transform, type)).ToArray());
            Set(screens, "guideScreens", GUIDE_UNITS.Append("shootingrange").SelectMany(type => BattleGuideScenario.FindChapter(type).steps)
                .Select(step => step.screen).Where(screen => screen != null).Distinct().Select(screen =>
                {
                    var go = Child(screens.transform, screen);
                    go.SetActive(false);
                    return go;
                }).ToArray());
            var content3D = Get<BattleGuideContent3D>(guide, "content3D");
            var units = GUIDE_UNITS.Select(type => Host.Prefab<BattleGuideUnit>(type)).ToArray();
            Set(content3D, "unitPrefabsLeft", units);
            Set(content3D, "unitPrefabsRight", units);
            var stage = Child(guide.transform.parent, "battleGuideStage").transform;
            foreach (var side in new[] { "left", "right" })
            {
                Set(content3D, side + "Positions", Enumerable.Range(0, 5).Select(i => Child(stage, side + i).transform).ToArray());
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
            town.cameraController.gameObject.AddComponent<PinchAndDragInput>();
            town.cameraController.town = town;
            // The camera looks down on the town's ground from 50 above it; battles shake it and
            // flash it when a unit dies.
            var rig = Child(t, "cameraRig").transform;
            rig.localPosition = new Vector3(0, 50, 0);
            rig.localRotation = Quaternion.Euler(90, 0, 0);
            town.cameraController.camera = Camera(rig);
            town.cameraController.camera.gameObject.AddComponent<CameraShaker>();
            Host.Fill(town.cameraController.camera.gameObject.AddComponent<DeathOverlay>());
            town.buildingList = BUILDINGS.Select(type => Building<BuildingController>(t, type))
                .Concat(WARE_BUILDINGS.Select(type => Building<WareBuildingController>(t, type)))
                .Concat(TRANSPORT_BUILDINGS.Select(type => Building<TransportBuildingController>(t, type)))
                .ToArray();
            town.hideDuringBattle = new[] { Child(t, "townLife") };
            TownLife(town.hideDuringBattle[0].transform);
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
            var units = UNITS.Select(type => Unit(prefabs, type)).ToArray();
            var unitUi = Make<UnitUiController>(prefabs, "unitUi");
            town.battleController = Battle<TownBattleController>(t, "battle", units, unitUi);
            town.halloweenBattleController = Battle<SpecialEventBattleController>(t, "halloweenBattle", units, unitUi);
            town.xmasBattleController = Battle<SpecialEventBattleController>(t, "xmasBattle", units, unitUi);
            town.easterBattleController = Battle<SpecialEventBattleController>(t, "easterBattle", units, unitUi);
            var specialEvents = Make<SpecialEvents>(t, "specialEvents");
            // Each event's scenery holds its event object and its boss, tagged for taps.
            foreach (var e in new[] { specialEvents.halloween, specialEvents.xmas, specialEvents.easter })
            {
                Child(e.transform, "event").tag = e.name + "Event";
                Child(e.transform, "boss").tag = e.name + "Boss";
            }
        }

        /// <summary>
        /// Town life: a citizen walking between two waypoints 10 apart, a cow and a horse (their
        /// animators beside them, for the animation exit), the train running 100 along x in 10 s,
        /// a rider walking round three waypoints at speed 10.
        /// </summary>
        private static void TownLife(Transform life)
        {
            var citizens = Make<CitizenSystemController>(life, "citizens", false);
            citizens.wayPoints = new[] { 0, 10 }.Select(x =>
            {
                var wayPoint = Make<CitizenWayPoint>(citizens.transform, "wayPoint" + x);
                wayPoint.transform.localPosition = new Vector3(x, 0, 0);
                return wayPoint;
            }).ToArray();
            citizens.wayPoints[0].nextWayPoints = new[] { citizens.wayPoints[1] };
            citizens.wayPoints[1].nextWayPoints = new[] { citizens.wayPoints[0] };
            var citizen = Make<CitizenController>(citizens.transform, "citizen", false);
            citizen.navMeshAgent = citizen.gameObject.AddComponent<NavMeshAgent>();
            citizen.animator = citizen.gameObject.AddComponent<Animator>();
            citizens.citizens = new[] { citizen };
            var cow = Make<CowBullController>(life, "cow", false);
            cow.animator = cow.gameObject.AddComponent<Animator>();
            var horse = Make<HorseController>(life, "horse", false);
            horse.animator = horse.gameObject.AddComponent<Animator>();
            var train = Make<TrainSystem>(life, "train");
            train.end.localPosition = new Vector3(100, 0, 0);
            train.positionCurve = train.wheeleCurve = AnimationCurve.Linear(0, 0, 1, 1);
            train.speed = 0.1f;
            var rider = Make<Walk>(life, "rider");
            rider.gameObject.AddComponent<Rigidbody>();
            rider.Speed = 10;
            rider.Waypoints = new[] { new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 0, 10) }.Select((p, i) =>
            {
                var waypoint = Child(life, "riderWaypoint" + i).transform;
                waypoint.localPosition = p;
                return waypoint;
            }).ToArray();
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
            var icon = building.GetComponentInChildren<WaresIcon>(true);
            if (icon)
            {
                icon.buildingType = type;
                icon.tag = "waresIcon";
                icon.disappearCurve = AnimationCurve.Linear(0, 1, 1, 0);
            }
            return building;
        }

        /// <summary>
        /// A unit prefab: the agent on the unit; its model holds the animator (with a shoot clip)
        /// and the UnitAnimator that takes the animations' events.
        /// </summary>
        private static UnitController Unit(Transform prefabs, string type)
        {
            var unit = Make<UnitController>(prefabs, type, false);
            unit.navMeshAgent = unit.gameObject.AddComponent<NavMeshAgent>();
            unit.navMeshAgent.stoppingDistance = 0.15f;
            unit.unitAnim = Make<UnitAnimator>(unit.transform, "model", false);
            unit.unitAnim.unit = unit;
            unit.animator = unit.unitAnim.gameObject.AddComponent<Animator>();
            unit.animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Shoot", length = 0.5f } } };
            Host.Fill(unit.unitAnim);
            Host.Fill(unit);
            return unit;
        }

        private static T Battle<T>(Transform town, string name, UnitController[] units, UnitUiController unitUi) where T : ABattleController
        {
            var battle = Make<T>(town, name, false);
            battle.unitPrefabs = units;
            battle.unitUiPrefab = unitUi;
            battle.attackerPositions = Positions(battle.transform, "attacker");
            battle.defenderPositions = Positions(battle.transform, "defender");
            battle.attackerOverlay = PartyOverlay(battle.transform, "attackerOverlay");
            battle.defenderOverlay = PartyOverlay(battle.transform, "defenderOverlay");
            Host.Fill(battle);
            // The party overlays' nested parts (logos and their images) as their prefabs hold them.
            for (var depth = 0; depth < 2; depth++)
            {
                FillParts(battle);
            }
            return battle;
        }

        private static BattlePartyOverlayController PartyOverlay(Transform battle, string name)
        {
            var overlay = Make<BattlePartyOverlayController>(battle, name, false);
            Set(overlay, "boosterIcons", BOOSTERS.Select(type => Make<BoosterIcon>(overlay.transform, type)).ToArray());
            return overlay;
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

        /// <summary>
        /// A private serialized field, read and set as the editor does.
        /// </summary>
        private static T Get<T>(object o, string field)
        {
            return (T) o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        private static void Set(object o, string field, object value)
        {
            o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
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
