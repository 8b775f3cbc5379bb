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
using UnityEngine.UI;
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
        }

        public void Dispose() => _server.Dispose();

        private TownBattleController Battle => _scene.town.battleController;

        private sealed class Npc : INpcProfile
        {
            public string name { get; set; }
            public void Accept(IProfileView view) => view.Visit(this);
        }

        private static T Get<T>(object o, string field) =>
            (T) o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        private static T Named<T>(Component c, string name) where T : Component =>
            c.GetComponentsInChildren<T>(true).First(t => t.name == name);

        private static float[] Boosters(BattlePartyOverlayController overlay) =>
            Get<BoosterIcon[]>(overlay, "boosterIcons").Select(i => i.GetComponentInChildren<CanvasGroup>().alpha).ToArray();

        /// <summary>
        /// An attacker's trooper from the scene's prefab, its display facing the town's camera.
        /// </summary>
        private UnitController Trooper(int amount)
        {
            var unit = UnityEngine.Object.Instantiate(Battle.unitPrefabs[0]);
            unit.SetData(new UnitModel(Constants.BattlePartyType.attacker, "trooper", amount));
            unit.SetDisplayUi(Battle.unitUiPrefab).SetData(unit.model);
            unit.RotateUiToCamera(_scene.town.cameraController);
            return unit;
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
            var c = Battle;
            Transitions.PanTo(TownController.BattlePlayState.Town(Result()));
            Assert.True(!_scene.town.hideDuringBattle[0].activeSelf && _scene.town.showDuringBattle[0].activeSelf);
            Assert.Equal(3, c.GetComponentsInChildren<UnitController>().Length);
            Assert.Equal(new[] { "150", "80" }, new[] { c.attackerOverlay.start.text, c.defenderOverlay.current.text });

            Host.Frames(100);
            var units = c.GetComponentsInChildren<UnitController>().ToDictionary(u => u.model.type);
            Assert.Equal(70, units["trooper"].model.amount);
            // 95 damage on 80 guards: an overkill still ends at 0, and the guard dies.
            Assert.True(units["guard"].model.amount == 0 && units["guard"].dead);
            Assert.Equal(new[] { "30", "120", "0" }, new[] { c.attackerOverlay.losses.text, c.attackerOverlay.current.text, c.defenderOverlay.current.text });
            Assert.True(units["trooper"].animator.GetBool("Victory") && !units["guard"].animator.GetBool("Victory"));
            Assert.True(units["engineer"].IsOnTargetPosition());
            Assert.Same(c.attackerPositions[1], units["engineer"].position);

            Transitions.PanTo(new TownController.DefaultState());
            Host.Frame();
            Assert.Empty(c.GetComponentsInChildren<UnitController>());
            Assert.True(!c.attackerOverlay.gameObject.activeSelf && _scene.town.hideDuringBattle[0].activeSelf);
        }

        [Fact]
        public void OverlayShowsUserOrNpcAndBoosters()
        {
            var overlay = Battle.attackerOverlay;
            overlay.SetData(Models.user, new[] { Trooper(10) }, new[] { "healthOffensive" });
            Assert.Equal("Sheriff", Named<Text>(overlay, "username").text);
            Assert.Equal(new[] { 0.4f, 1f, 0.4f, 0.4f }, Boosters(overlay));
            Assert.True(Named<Text>(overlay, "rankName").gameObject.activeSelf);

            overlay.SetData(new Npc { name = "Bandits" }, 500);
            Assert.Equal("Bandits", Named<Text>(overlay, "username").text);
            Assert.False(Named<Text>(overlay, "rankName").gameObject.activeSelf);
            Assert.Equal("500", overlay.start.text);
        }

        // Jobs 20 and 15 (the battle states)
        [Fact]
        public void TargetsAndDefenseShowInTheirStates()
        {
            var units = new Dictionary<string, int> { ["trooper"] = 40 };
            var positions = new Dictionary<string, int> { ["trooper"] = 1 };
            var revenge = new BattleTargetModel(new Revenge { battleID = 9, opponent = new Npc { name = "Bandits" }, units = units, positions = positions, skin = "desert" });
            Assert.Equal(new[] { 501, 9 }, new[] { revenge.sectorID, revenge.originalBattleID });
            var doc = new UserProfile { name = "Doc", image = "1.10.3.22.32.40.0.0.0", builtBuildings = new[] { "doc" }, townDecorations = new int[0] };
            var target = new BattleTargetModel(12, doc, units, positions, "default");
            Assert.Equal(new[] { 12, 0 }, new[] { target.sectorID, target.originalBattleID });

            var c = Battle;
            var halloween = _scene.town.halloweenBattleController;
            var events = Controllers.specialEvents;
            bool Stands(string type) => _scene.town.buildingList.First(b => b.tag == type).model.activeSelf;
            var hud = UiController.headUpDisplay;
            Transitions.PanTo(TownController.BattleStartState.Town(target));
            Assert.Equal(HUDView.START, hud.view);
            Assert.Equal("Doc", Named<Text>(c.defenderOverlay, "username").text);
            Assert.True(c.defenderOverlay.start.text == "40" && !c.attackerOverlay.gameObject.activeSelf);
            Assert.Equal(c.defenderPositions[1].transform.position, c.GetComponentInChildren<UnitController>().transform.position);
            // The target's town shows: only its doc stands.
            Assert.True(Stands("doc") && !Stands("telegraph"));

            // An event's battle shows that event's scenery only; an NPC's town is the user's own.
            Transitions.PanTo(new TownController.DefaultState());
            Assert.Null(c.GetComponentInChildren<UnitController>());
            Transitions.PanTo(TownController.BattleStartState.Halloween(revenge));
            Assert.True(events.halloween.gameObject.activeSelf && !events.xmas.gameObject.activeSelf && Stands("telegraph"));
            Assert.Equal("Bandits", Named<Text>(halloween.defenderOverlay, "username").text);
            Transitions.PanTo(TownController.BattlePlayState.Halloween(Result()));
            Assert.Equal(HUDView.PLAY, hud.view);
            Assert.Equal(3, halloween.GetComponentsInChildren<UnitController>().Length);
            Transitions.PanTo(new TownController.DefaultState());
            Assert.True(!events.halloween.gameObject.activeSelf && events.xmas.gameObject.activeSelf);

            // The defense shows the user's 30 defense units.
            hud.ShowDefense();
            Assert.Equal(HUDView.DEFENSE, hud.view);
            Assert.Equal(new[] { "guard", "30" }, new[] { c.GetComponentInChildren<UnitController>().model.type, c.defenderOverlay.start.text });
            Assert.Equal(new[] { 1f, 0.4f, 0.4f, 0.4f }, Boosters(c.defenderOverlay));
        }

        // Job 21
        [Fact]
        public void InstantRecruitUsesTheUnitsItemOrCoins()
        {
            var overlay = _scene.ui.GetComponentInChildren<prefabs.ui.overlay.animated.AnimatedOverlay>(true);
            var recruit = Host.Create<InstantRecruit>();
            var button = recruit.GetComponentInChildren<Button>();
            // 30 places less 20 units and 4 in training leave 6 free; with the 4 that makes 10.
            Assert.Equal("+10", Named<Text>(recruit, "_amount").text);
            Assert.True(Named<Image>(recruit, "_inventoryImg").gameObject.activeSelf);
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
            Assert.True(Named<Image>(recruit, "_coinsImg").gameObject.activeSelf);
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
            var positions = Battle.defenderPositions;
            var unit = Trooper(10);
            var enemy = Trooper(5);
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
            Assert.True(shot && !unit.animator.GetBool("IsShooting"));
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
            Assert.True(unit.animator.GetBool("Victory") && !enemy.animator.GetBool("Victory"));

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
            var unit = Trooper(10);
            unit.navMeshAgent.stoppingDistance = 1;
            // 10 ahead of the unit.
            var target = Battle.attackerPositions[0];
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

        // Job 24
        [Fact]
        public void BattleGuideRunsChaptersStepsAndStagedFights()
        {
            var guide = _scene.ui.pages.Select(p => p.GetComponent<BattleGuide>()).First(g => g);
            // The parts are named by their fields.
            var content3D = Get<BattleGuideContent3D>(guide, "content3D");
            var enter = Named<Button>(guide, "enterButton");
            var back = Named<Button>(guide, "backButton");
            var trooper3 = Named<Transform>(guide, "trooper3").gameObject;
            BattleGuideUnit Unit(string side, int i) => Named<Transform>(guide, side + i).GetComponentInChildren<BattleGuideUnit>();
            bool Is(string side, int i, string state) => Get<Animator>(Unit(side, i), "animator").GetBool(state);

            var introDone = false;
            BattleGuide.ShowForIntro().Then(() => introDone = true);
            Assert.True(guide.gameObject.activeSelf);
            // The trooper chapter: one trooper against one, each falling.
            Assert.Equal(Models.i18n.Get("battleGuide.trooper.text1"), Named<Text>(guide, "text").text);
            Assert.False(back.gameObject.activeSelf);
            Assert.Equal("12", Named<DamageMatrix>(guide, "damageMatrix").icons[1].damage.text);
            Assert.Equal(new[] { 1f, 0.25f, 0.25f }, new[] { "trooper", "engineer", "support" }.Select(type => Named<CanvasGroup>(guide, type).alpha));
            Assert.Equal("16", Named<DamageMatrix>(guide, "matrixForAssault").icons[0].damage.text);
            Host.Frames(11);
            Assert.True(Is("left", 0, "IsShooting") && Is("right", 0, "IsShooting"));
            Host.Frames(5);
            Assert.True(Is("left", 0, "Die"));

            // The next step stages five troopers against one; the last is a 2D screen.
            enter.onClick.Invoke();
            Assert.NotNull(Unit("left", 4));
            Host.Frames(16);
            Assert.True(Is("left", 0, "Die") && !Is("left", 1, "Die"));
            enter.onClick.Invoke();
            Assert.True(!content3D.gameObject.activeSelf && !enter.gameObject.activeSelf && trooper3.activeSelf);
            back.onClick.Invoke();
            Assert.True(content3D.gameObject.activeSelf && !trooper3.activeSelf);

            // Closing the guide ends the intro's wait.
            Named<Button>(guide, "closeButton").onClick.Invoke();
            Assert.True(introDone && !guide.gameObject.activeSelf);
        }
    }
}
