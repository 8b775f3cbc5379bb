using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Assets.scripts.models;
using battle;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.scene;
using drataVio.scene.ui;
using drataVio.town;
using Example;
using prefabs;
using prefabs.battleGuide;
using scene.transitions;
using scene.ui;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using Constants = drataVio.models.Constants;
using Settings = drataVio.models.types.Settings;

namespace Tests
{
    /// <summary>
    /// Jobs 19-24 (battles) through the example's scene against the server stand-in.
    /// </summary>
    public sealed class BattleTests : IDisposable
    {
        private readonly ServerFixture _server;
        private readonly MainScene _scene;

        public BattleTests()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            _scene = MainScene.Build();
            _server = new ServerFixture();
            Host.Frames(20);
            Arm(_scene);
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        private sealed class Npc : INpcProfile
        {
            public string name { get; set; }
            public void Accept(IProfileView view) => view.Visit(this);
        }

        /// <summary>
        /// What the scene's battle prefabs hold beyond the example's: units with their agent and
        /// animator (with a shoot clip) on themselves, and the main camera's effects.
        /// </summary>
        internal static void Arm(MainScene scene)
        {
            var camera = scene.town.cameraController.camera.gameObject;
            if (!camera.GetComponent<CameraShaker>()) camera.AddComponent<CameraShaker>();
            if (!camera.GetComponent<DeathOverlay>()) Host.Fill(camera.AddComponent<DeathOverlay>());
            foreach (var c in new ABattleController[] { scene.town.battleController, scene.town.halloweenBattleController, scene.town.xmasBattleController, scene.town.easterBattleController })
            {
                c.unitPrefabs = MainScene.UNITS.Select(Unit).ToArray();
            }
        }

        private static float[] Boosters(BattlePartyOverlayController overlay)
        {
            return ((BoosterIcon[]) typeof(BattlePartyOverlayController).GetField("boosterIcons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(overlay))
                .Select(i => i.GetComponentInChildren<CanvasGroup>().alpha).ToArray();
        }

        internal static UnitController Unit(string type)
        {
            var unit = Host.Prefab<UnitController>(type);
            UnityEngine.Object.Destroy(unit.unitAnim.unit.gameObject);
            unit.unitAnim.unit = unit;
            unit.navMeshAgent = unit.gameObject.AddComponent<NavMeshAgent>();
            unit.navMeshAgent.stoppingDistance = 0.15f;
            unit.animator = unit.gameObject.AddComponent<Animator>();
            unit.animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Shoot", length = 0.5f } } };
            return unit;
        }

        private static PositionController[] Positions(Transform parent, float z)
        {
            return Enumerable.Range(0, 3).Select(i =>
            {
                var p = new GameObject("position" + i).AddComponent<PositionController>();
                p.transform.SetParent(parent, false);
                p.transform.position = new Vector3(i * 3, 0, z);
                return p;
            }).ToArray();
        }

        /// <summary>
        /// The seed's battle: 100 troopers and 50 engineers against 80 guards, three shots.
        /// </summary>
        private static GetBattleInfo.Result Result()
        {
            GetBattleInfo.Result result = null;
            new GetBattleInfo(1).Run(r => result = r);
            return result;
        }

        // Jobs 23 and 19
        [Fact]
        public void PlaybackRunsTheShotsThroughUnitsAndOverlays()
        {
            var c = _scene.town.battleController;
            Transitions.PanTo(TownController.BattlePlayState.Town(Result()));
            Assert.False(_scene.town.hideDuringBattle[0].activeSelf);
            Assert.True(_scene.town.showDuringBattle[0].activeSelf);
            Assert.Equal(3, c.GetComponentsInChildren<UnitController>().Length);
            Assert.Equal("150", c.attackerOverlay.start.text);
            Assert.Equal("80", c.defenderOverlay.current.text);

            Host.Frames(100);
            var units = c.GetComponentsInChildren<UnitController>().ToDictionary(u => u.model.type);
            Assert.Equal(70, units["trooper"].model.amount);
            // 95 damage on 80 guards: an overkill still ends at 0, and the guard dies.
            Assert.Equal(0, units["guard"].model.amount);
            Assert.True(units["guard"].dead);
            Assert.Equal("30", c.attackerOverlay.losses.text);
            Assert.Equal("120", c.attackerOverlay.current.text);
            Assert.Equal("0", c.defenderOverlay.current.text);
            Assert.True(units["trooper"].animator.GetBool("Victory"));
            Assert.False(units["guard"].animator.GetBool("Victory"));
            Assert.True(units["engineer"].IsOnTargetPosition());
            Assert.Same(c.attackerPositions[1], units["engineer"].position);

            Transitions.PanTo(new TownController.DefaultState());
            Host.Frame();
            Assert.Empty(c.GetComponentsInChildren<UnitController>());
            Assert.False(c.attackerOverlay.gameObject.activeSelf);
            Assert.True(_scene.town.hideDuringBattle[0].activeSelf);
        }

        [Fact]
        public void OverlayShowsUserOrNpcAndBoosters()
        {
            var overlay = _scene.town.battleController.attackerOverlay;
            var unit = UnityEngine.Object.Instantiate(Unit("trooper"));
            unit.SetData(new UnitModel(Constants.BattlePartyType.attacker, "trooper", 10));
            overlay.SetData(Models.user, new[] { unit }, new[] { "healthOffensive" });
            Assert.Equal("Sheriff", overlay.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "username").text);
            Assert.Equal(new[] { 0.4f, 1f, 0.4f, 0.4f }, Boosters(overlay));
            Assert.True(overlay.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "rankName").gameObject.activeSelf);

            overlay.SetData(new Npc { name = "Bandits" }, 500);
            Assert.Equal("Bandits", overlay.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "username").text);
            Assert.False(overlay.GetComponentsInChildren<UnityEngine.UI.Text>(true).First(t => t.name == "rankName").gameObject.activeSelf);
            Assert.Equal("500", overlay.start.text);
        }

        // Jobs 20 and 15 (the battle states)
        [Fact]
        public void TargetsAndDefenseShowInTheirStates()
        {
            var units = new Dictionary<string, int> { { "trooper", 40 } };
            var positions = new Dictionary<string, int> { { "trooper", 1 } };
            var revenge = new BattleTargetModel(new Revenge { battleID = 9, opponent = new Npc { name = "Bandits" }, units = units, positions = positions, skin = "desert" });
            Assert.Equal(new[] { 501, 9 }, new[] { revenge.sectorID, revenge.originalBattleID });
            var doc = new UserProfile { name = "Doc", image = "1.10.3.22.32.40.0.0.0", builtBuildings = new[] { "doc" }, townDecorations = new int[0] };
            var target = new BattleTargetModel(12, doc, units, positions, "default");
            Assert.Equal(new[] { 12, 0 }, new[] { target.sectorID, target.originalBattleID });

            var c = _scene.town.battleController;
            Transitions.PanTo(TownController.BattleStartState.Town(target));
            Assert.Equal(HUDView.START, UiController.headUpDisplay.view);
            Assert.Equal("Doc", c.defenderOverlay.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "username").text);
            Assert.Equal("40", c.defenderOverlay.start.text);
            Assert.False(c.attackerOverlay.gameObject.activeSelf);
            Assert.Equal(c.defenderPositions[1].transform.position, c.GetComponentInChildren<UnitController>().transform.position);
            // The target's town shows: only its doc stands.
            Assert.True(_scene.town.buildingList.First(b => b.tag == "doc").model.activeSelf);
            Assert.False(_scene.town.buildingList.First(b => b.tag == "telegraph").model.activeSelf);

            // An event's battle shows that event's scenery only; an NPC's town is the user's own.
            Transitions.PanTo(new TownController.DefaultState());
            Assert.Null(c.GetComponentInChildren<UnitController>());
            Transitions.PanTo(TownController.BattleStartState.Halloween(revenge));
            Assert.True(Controllers.specialEvents.halloween.gameObject.activeSelf);
            Assert.False(Controllers.specialEvents.xmas.gameObject.activeSelf);
            Assert.True(_scene.town.buildingList.First(b => b.tag == "telegraph").model.activeSelf);
            Assert.Equal("Bandits", _scene.town.halloweenBattleController.defenderOverlay.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "username").text);
            Transitions.PanTo(TownController.BattlePlayState.Halloween(Result()));
            Assert.Equal(HUDView.PLAY, UiController.headUpDisplay.view);
            Assert.Equal(3, _scene.town.halloweenBattleController.GetComponentsInChildren<UnitController>().Length);
            Transitions.PanTo(new TownController.DefaultState());
            Assert.False(Controllers.specialEvents.halloween.gameObject.activeSelf);
            Assert.True(Controllers.specialEvents.xmas.gameObject.activeSelf);

            // The defense shows the user's 30 defense units.
            UiController.headUpDisplay.ShowDefense();
            Assert.Equal(HUDView.DEFENSE, UiController.headUpDisplay.view);
            Assert.Equal("guard", c.GetComponentInChildren<UnitController>().model.type);
            Assert.Equal("30", c.defenderOverlay.start.text);
            Assert.Equal(new[] { 1f, 0.4f, 0.4f, 0.4f }, Boosters(c.defenderOverlay));
        }

        // Job 21
        [Fact]
        public void InstantRecruitUsesTheUnitsItemOrCoins()
        {
            var overlay = Host.Create<prefabs.ui.overlay.animated.AnimatedOverlay>();
            var recruit = Host.Create<InstantRecruit>();
            var button = recruit.GetComponentInChildren<UnityEngine.UI.Button>();
            // 30 places less 20 units and 4 in training leave 6 free; with the 4 that makes 10.
            Assert.Equal("+10", recruit.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "_amount").text);
            Assert.True(recruit.GetComponentsInChildren<UnityEngine.UI.Image>(true).First(i => i.name == "_inventoryImg").gameObject.activeSelf);
            button.onClick.Invoke();
            Assert.Equal(26, Models.town.units["battle"]);
            Assert.Equal(1, Models.user.inventory.GetUnitsItem().amount);
            Assert.True(overlay.gameObject.activeSelf);
            // Nothing left to fill: the item is not consumed, and the dialog says so.
            button.onClick.Invoke();
            Assert.Equal(new[] { "Not usable", "This item can't be used now." }, new[] { Dialog.view.title.text, Dialog.view.text.text });

            // Without the item and with 100 money, 6 troopers lack 200 money (2 coins), and
            // finishing the 4 in training (30 s of 100 s left) and the 6 takes 30 + 6 * 25 s (3 coins).
            Models.user.inventory.GetUnitsItem().amount = 0;
            Models.town.units["battle"] = 20;
            Models.town.wares.money = 100;
            InstantRecruit.Refresh();
            Assert.True(recruit.GetComponentsInChildren<UnityEngine.UI.Image>(true).First(i => i.name == "_coinsImg").gameObject.activeSelf);
            var next = Models.town.GetNext(drataVio.models.Town.NextEntry.Clazz.unitBattle);
            next.dtStart = drataVio.App.ServerNow.AddSeconds(-70);
            next.dtEnd = drataVio.App.ServerNow.AddSeconds(30);
            button.onClick.Invoke();
            Assert.Equal("300 money is missing: 2 coins, and 3 coins to finish the training.", Dialog.view.text.text);
            var coins = Models.user.coin;
            Dialog.view.okButton.onClick.Invoke();
            Assert.Equal(coins - 5, Models.user.coin);
            Assert.Equal(0, UnitClass.BATTLE.GetNextUnitCount());
        }

        // Job 22
        [Fact]
        public void UnitsRunShootDieAndCheer()
        {
            var positions = Positions(_scene.town.battleController.transform, 0);
            UnitController Spawn(int amount)
            {
                var u = UnityEngine.Object.Instantiate(Unit("trooper"));
                u.SetData(new UnitModel(Constants.BattlePartyType.attacker, "trooper", amount));
                u.SetDisplayUi(Host.Prefab<UnitUiController>()).SetData(u.model);
                u.RotateUiToCamera(_scene.town.cameraController);
                return u;
            }
            var unit = Spawn(10);
            var enemy = Spawn(5);
            enemy.WarpToPosition(positions[2]);
            unit.WarpToPosition(new Vector3(0, 0, -10));
            var arrived = false;
            unit.RunToPosition(positions[0]).Then(() => arrived = true);
            Host.Frames(30);
            Assert.True(arrived && unit.IsOnTargetPosition() && !unit.running);
            Assert.Equal(0, unit.animator.GetFloat("Speed"));

            // Two loops of the 0.5 s shot end a 1.2 s shooting before its time.
            var shot = false;
            unit.ShootAt(enemy, 1.2f).Then(() => shot = true);
            Assert.True(unit.animator.GetBool("IsShooting"));
            unit.unitAnim.Shoot();
            unit.EndShootAnimation();
            unit.EndShootAnimation();
            Host.Frame();
            Assert.True(shot);
            Assert.False(unit.animator.GetBool("IsShooting"));
            Assert.Equal(1, unit.unitAnim.muzzle.playCount);
            // Without loops it ends by time.
            shot = false;
            unit.ShootAt(enemy, 0.3f).Then(() => shot = true);
            Host.Frames(4);
            Assert.True(shot);

            // An overkill ends at 0: the enemy dies, its info hides, the death overlay runs.
            enemy.model.ApplyDamage(Models.con.units["trooper"], 8);
            Assert.Equal(0, enemy.model.amount);
            Assert.True(enemy.dead && enemy.animator.GetBool("Die"));
            Assert.False(enemy.GetComponentInChildren<UnitUiController>(true).amount.gameObject.activeSelf);
            Assert.True(Camera.main.GetComponent<DeathOverlay>().flash.gameObject.activeSelf);
            unit.CheerIfAlive();
            enemy.CheerIfAlive();
            Assert.True(unit.animator.GetBool("Victory"));
            Assert.False(enemy.animator.GetBool("Victory"));

            // The die effect hides the shadow, with or without sound; the sound only with it.
            enemy.unitAnim.Die();
            Assert.False(enemy.unitAnim.shadowBlob.activeSelf);
            Assert.Single(enemy.unitAnim.unitAudio.played);
            Settings.SOUND.SetValue(false);
            unit.unitAnim.Die();
            Assert.False(unit.unitAnim.shadowBlob.activeSelf);
            Assert.Empty(unit.unitAnim.unitAudio.played);
        }

        [Fact]
        public void SlowDownStartsAtStoppingDistancePlusItsRunningDistance()
        {
            var unit = UnityEngine.Object.Instantiate(Unit("trooper"));
            unit.navMeshAgent.stoppingDistance = 1;
            unit.SetData(new UnitModel(Constants.BattlePartyType.attacker, "trooper", 10));
            unit.RotateUiToCamera(_scene.town.cameraController);
            var target = Positions(unit.transform.parent, 10)[0];
            unit.RunToPosition(target);
            var slowed = 0f;
            for (var i = 0; i < 300 && slowed == 0; i++)
            {
                Host.Frame(0.01f);
                if (unit.running && unit.animator.GetFloat("Speed") < 1.2f)
                    slowed = Vector3.Distance(unit.transform.position, target.transform.position);
            }
            // Within 1.35 of the target (a few frames' steps later) the speed follows the curve;
            // a square root would start it within 1.08.
            Assert.InRange(slowed, 1.1f, 1.35f);
        }

        private static T Get<T>(object o, string field)
        {
            return (T) o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        private static void Set(object o, string field, object value)
        {
            o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
        }

        private static T[] Children<T>(Transform parent, IEnumerable<string> names) where T : Component
        {
            return names.Select(n =>
            {
                var c = Host.Create<T>(n);
                c.transform.SetParent(parent, false);
                return c;
            }).ToArray();
        }

        // Job 24
        [Fact]
        public void BattleGuideRunsChaptersStepsAndStagedFights()
        {
            var types = new[] { "trooper", "engineer", "support", "assault", "recon", "specops" };
            void Matrix(DamageMatrix m)
            {
                m.icons = Children<DamageMatrixIcon>(m.transform, types);
                foreach (var icon in m.icons) icon.unitType = icon.name;
            }
            // The guide page as its prefab holds it.
            var guide = _scene.ui.pages.Select(p => p.GetComponent<BattleGuide>()).First(g => g);
            var content2D = Get<BattleGuideContent2D>(guide, "content2D");
            Matrix(Get<DamageMatrix>(content2D, "damageMatrix"));
            var damageIcons = Children<CanvasGroup>(content2D.transform, types);
            Set(content2D, "damageIcons", damageIcons);
            var screens = Get<BattleGuideScreens>(content2D, "guideScreens");
            Host.Fill(screens);
            Matrix(Get<DamageMatrix>(screens, "matrixForAssault"));
            Matrix(Get<DamageMatrix>(screens, "matrixForRecon"));
            Set(screens, "boosterHints", Children<UnityEngine.UI.Text>(screens.transform, new[] { "powerOffensive" }));
            Set(screens, "guideScreens", Children<RectTransform>(screens.transform, new[] { "trooper3", "engineer3", "booster" }).Select(t => t.gameObject).ToArray());
            var content3D = Get<BattleGuideContent3D>(guide, "content3D");
            foreach (var side in new[] { "Left", "Right" })
            {
                Set(content3D, "unitPrefabs" + side, types.Select(t => Host.Prefab<BattleGuideUnit>(t)).ToArray());
                Set(content3D, side.ToLower() + "Positions", Children<RectTransform>(content3D.transform, Enumerable.Range(0, 5).Select(i => side + i)).Select(t => (Transform) t).ToArray());
            }
            var text = Get<UnityEngine.UI.Text>(content2D, "text");
            var enter = Get<UnityEngine.UI.Button>(content2D, "enterButton");
            var back = Get<UnityEngine.UI.Button>(content2D, "backButton");
            BattleGuideUnit Unit(string side, int i) =>
                Get<Transform[]>(content3D, side + "Positions")[i].GetComponentInChildren<BattleGuideUnit>();
            bool Shooting(BattleGuideUnit u) => Get<Animator>(u, "animator").GetBool("IsShooting");

            var introDone = false;
            BattleGuide.ShowForIntro().Then(() => introDone = true);
            Assert.True(guide.gameObject.activeSelf);
            // The trooper chapter: one trooper against one, each falling.
            Assert.Equal(Models.i18n.Get("battleGuide.trooper.text1"), text.text);
            Assert.False(back.gameObject.activeSelf);
            Assert.Equal("12", Get<DamageMatrix>(content2D, "damageMatrix").icons[1].damage.text);
            Assert.Equal(new[] { 1f, 0.25f, 0.25f }, damageIcons.Take(3).Select(c => c.alpha));
            Assert.Equal("16", Get<DamageMatrix>(screens, "matrixForAssault").icons[0].damage.text);
            Host.Frames(11);
            Assert.True(Shooting(Unit("left", 0)) && Shooting(Unit("right", 0)));
            Host.Frames(5);
            Assert.True(Get<Animator>(Unit("left", 0), "animator").GetBool("Die"));

            // The next step stages five troopers against one; the last is a 2D screen.
            enter.onClick.Invoke();
            Assert.NotNull(Unit("left", 4));
            Host.Frames(16);
            Assert.True(Get<Animator>(Unit("left", 0), "animator").GetBool("Die"));
            Assert.False(Get<Animator>(Unit("left", 1), "animator").GetBool("Die"));
            enter.onClick.Invoke();
            Assert.False(content3D.gameObject.activeSelf);
            Assert.False(enter.gameObject.activeSelf);
            Assert.True(screens.transform.Find("trooper3").gameObject.activeSelf);
            back.onClick.Invoke();
            Assert.True(content3D.gameObject.activeSelf);
            Assert.False(screens.transform.Find("trooper3").gameObject.activeSelf);

            // Closing the guide ends the intro's wait.
            Get<UnityEngine.UI.Button>(guide, "closeButton").onClick.Invoke();
            Assert.True(introDone);
            Assert.False(guide.gameObject.activeSelf);
        }
    }
}
