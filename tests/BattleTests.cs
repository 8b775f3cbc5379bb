using System.Collections.Generic;
using System.Linq;
using Assets.scripts.models;
using battle;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.scene;
using drataVio.scene.ui;
using drataVio.town;
using prefabs;
using prefabs.battleGuide;
using scene.transitions;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Settings = drataVio.models.types.Settings;

namespace Tests
{
    /// <summary>
    /// Battles through the example's scene against the server stand-in.
    /// </summary>
    public sealed class BattleTests : SceneTests
    {

        public BattleTests() : base(20) { }

        private TownBattleController Battle => _scene.town.battleController;

        private static T Named<T>(Component c, string name) where T : Component =>
            c.GetComponentsInChildren<T>(true).First(t => t.name == name);

        private static bool Active(Component c, string name) => Named<Transform>(c, name).gameObject.activeSelf;

        private static Dictionary<string, int> Of(params (string type, int n)[] e) => e.ToDictionary(p => p.type, p => p.n);

        private UnitController Unit(string type) => Battle.GetComponentsInChildren<UnitController>().First(u => u.model.type == type);

        /// <summary>
        /// The seed's battle: 100 troopers and 50 engineers against 80 guards, three shots.
        /// </summary>
        private static GetBattleInfo.Result Result()
        {
            GetBattleInfo.Result result = null;
            new GetBattleInfo(1).Run(r => result = r);
            return result;
        }

        [Fact]
        public void PlaybackRunsTheShotsThroughUnitsAndOverlays()
        {
            var c = Battle;
            Transitions.PanTo(TownController.BattlePlayState.Town(Result()));
            Assert.True(!_scene.town.hideDuringBattle[0].activeSelf && _scene.town.showDuringBattle[0].activeSelf);
            Assert.Equal(new[] { "150", "80" }, new[] { c.attackerOverlay.start.text, c.defenderOverlay.current.text });

            Host.Frames(100);
            // 95 damage on 80 guards: an overkill still ends at 0, and the guard dies.
            Assert.Equal(new[] { 70, 0 }, new[] { Unit("trooper").model.amount, Unit("guard").model.amount });
            Assert.True(Unit("guard").dead && !Unit("guard").GetComponentInChildren<UnitUiController>(true).amount.gameObject.activeSelf);
            Assert.Equal(new[] { "30", "120", "0" }, new[] { c.attackerOverlay.losses.text, c.attackerOverlay.current.text, c.defenderOverlay.current.text });
            Assert.True(Unit("trooper").animator.GetBool("Victory") && !Unit("guard").animator.GetBool("Victory"));
            Assert.True(Unit("engineer").IsOnTargetPosition());
            Assert.Same(c.attackerPositions[1], Unit("engineer").position);

            Transitions.PanTo(new TownController.DefaultState());
            Host.Frame();
            Assert.Empty(c.GetComponentsInChildren<UnitController>());
            Assert.True(!c.attackerOverlay.gameObject.activeSelf && _scene.town.hideDuringBattle[0].activeSelf);
        }

        [Fact]
        public void TargetsAndDefenseShowInTheirStates()
        {
            var revenge = new BattleTargetModel(new Revenge { battleID = 9, opponent = new NpcProfile { name = "Bandits" }, units = Of(("trooper", 40)), positions = Of(("trooper", 1)), skin = "desert" });
            Assert.Equal(new[] { 501, 9 }, new[] { revenge.sectorID, revenge.originalBattleID });
            var doc = new UserProfile { name = "Doc", image = "1.10.3.22.32.40.0.0.0", builtBuildings = new[] { "doc" }, townDecorations = new int[0] };
            var target = new BattleTargetModel(12, doc, revenge.units, revenge.positions, "default");

            var c = Battle;
            var halloween = _scene.town.halloweenBattleController;
            var events = Controllers.specialEvents;
            bool Stands(string type) => _scene.town.buildingList.First(b => b.tag == type).model.activeSelf;
            var hud = UiController.headUpDisplay;
            Transitions.PanTo(TownController.BattleStartState.Town(target));
            Assert.Equal(HUDView.START, hud.view);
            // A user's overlay shows the rank; the target's town shows: only its doc stands.
            Assert.Equal("Doc", Named<Text>(c.defenderOverlay, "username").text);
            Assert.True(Active(c.defenderOverlay, "rankName") && c.defenderOverlay.start.text == "40" && !c.attackerOverlay.gameObject.activeSelf);
            Assert.Equal(c.defenderPositions[1].transform.position, Unit("trooper").transform.position);
            Assert.True(Stands("doc") && !Stands("telegraph"));

            // An event's battle shows that event's scenery only; an NPC has no rank, and its town is the user's own.
            Transitions.PanTo(new TownController.DefaultState());
            Transitions.PanTo(TownController.BattleStartState.Halloween(revenge));
            Assert.True(events.halloween.gameObject.activeSelf && !events.xmas.gameObject.activeSelf && Stands("telegraph"));
            Assert.Equal("Bandits", Named<Text>(halloween.defenderOverlay, "username").text);
            Assert.False(Active(halloween.defenderOverlay, "rankName"));
            Transitions.PanTo(TownController.BattlePlayState.Halloween(Result()));
            Assert.Equal(HUDView.PLAY, hud.view);
            Assert.Equal(3, halloween.GetComponentsInChildren<UnitController>().Length);
            Transitions.PanTo(new TownController.DefaultState());
            Assert.True(!events.halloween.gameObject.activeSelf && events.xmas.gameObject.activeSelf);

            // The defense shows the user's 30 guards and the user's one booster.
            hud.ShowDefense();
            Assert.Equal(new[] { "guard", "30" }, new[] { Unit("guard").model.type, c.defenderOverlay.start.text });
            Assert.Equal(new[] { 1f, 0.4f, 0.4f, 0.4f }, c.defenderOverlay.GetComponentsInChildren<BoosterIcon>(true).Select(i => i.GetComponentInChildren<CanvasGroup>().alpha));
        }

        [Fact]
        public void InstantRecruitUsesTheUnitsItemOrCoins()
        {
            _scene.hud.middleLeft.OnUnitsClick();
            var recruit = UiController.FindPage<RecruitUnitsPage>().GetComponentInChildren<InstantRecruit>();
            var button = recruit.GetComponentInChildren<Button>();
            // 30 places less 20 units and 4 in training leave 6 free; with the 4 that makes 10.
            Assert.Equal("+10", Named<Text>(recruit, "_amount").text);
            Assert.True(Active(recruit, "_inventoryImg"));
            button.onClick.Invoke();
            Assert.Equal(26, Models.town.units["battle"]);
            Assert.Equal(1, Models.user.inventory.GetUnitsItem().amount);
            // Only the 4 in training are left to fill.
            Assert.Equal("+4", Named<Text>(recruit, "_amount").text);
            // Nothing left to fill: the item is not consumed, and the dialog says so.
            button.onClick.Invoke();
            Assert.Equal(new[] { "Not usable", "This item can't be used now." }, new[] { Dialog.view.title.text, Dialog.view.text.text });

            // Without the item and with 100 money, 6 troopers cost 300 and lack 200 money (2 coins), and
            // finishing the 4 in training (30 s of 100 s left) and the 6 takes 30 + 6 * 25 s (3 coins).
            Models.user.inventory.GetUnitsItem().amount = 0;
            Models.town.units["battle"] = 20;
            Models.town.wares.money = 100;
            InstantRecruit.Refresh();
            Assert.True(Active(recruit, "_coinsImg"));
            var next = Models.town.GetNext(Town.NextEntry.Clazz.unitBattle);
            next.dtStart = drataVio.App.ServerNow.AddSeconds(-70);
            next.dtEnd = drataVio.App.ServerNow.AddSeconds(30);
            button.onClick.Invoke();
            Assert.Equal("The units cost 300 money; the missing money costs 2 coins, and finishing the training 3 coins.", Dialog.view.text.text);
            var coins = Models.user.coin;
            Dialog.view.okButton.onClick.Invoke();
            Assert.Equal(coins - 5, Models.user.coin);
            // The server's town pays the 6 troopers' 300 money out of its 5000.
            Assert.Equal(4700, Models.town.wares.money);
            Assert.Equal(0, UnitClass.BATTLE.GetNextUnitCount());
        }

        [Fact]
        public void UnitsRunShootAndDie()
        {
            // 10 troopers and 5 engineers stand at the defender places 0 and 2.
            Transitions.PanTo(TownController.BattleStartState.Town(new BattleTargetModel(12, Models.user, Of(("trooper", 10), ("engineer", 5)), Of(("trooper", 0), ("engineer", 2)), "default")));
            var unit = Unit("trooper");
            var enemy = Unit("engineer");
            // The slow-down starts at the stopping distance plus its running distance (1 + 0.35),
            // where the speed curve starts, not within its square root (1.08); the target is 10 ahead.
            unit.navMeshAgent.stoppingDistance = 1;
            var arrived = false;
            var slowed = 0f;
            unit.RunToPosition(Battle.attackerPositions[0]).Then(() => arrived = true);
            for (var i = 0; i < 300 && !arrived; i++)
            {
                Host.Frame(0.01f);
                if (slowed == 0 && unit.running && unit.animator.GetFloat("Speed") < 1.2f)
                    slowed = Vector3.Distance(unit.transform.position, Battle.attackerPositions[0].transform.position);
            }
            Assert.InRange(slowed, 1.1f, 1.35f);
            Assert.True(arrived && unit.IsOnTargetPosition() && !unit.running);
            Assert.Equal(0, unit.animator.GetFloat("Speed"));

            // Two loops of the 0.5 s shot end a 1.2 s shooting before its time.
            var shot = false;
            unit.ShootAt(enemy, 1.2f).Then(() => shot = true);
            Assert.True(unit.animator.GetBool("IsShooting"));
            unit.unitAnim.Shoot();
            unit.unitAnim.EndShootAnimation();
            unit.unitAnim.EndShootAnimation();
            Host.Frame();
            Assert.True(shot && !unit.animator.GetBool("IsShooting"));
            Assert.Equal(1, unit.unitAnim.muzzle.playCount);
            // Without loops it ends by time.
            shot = false;
            unit.ShootAt(enemy, 0.3f).Then(() => shot = true);
            Host.Frames(4);
            Assert.True(shot);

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
        public void BattleGuideRunsChaptersStepsAndStagedFights()
        {
            var guide = UiController.FindPage<BattleGuide>();
            var content3D = guide.GetComponentInChildren<BattleGuideContent3D>(true);
            var enter = Named<Button>(guide, "enterButton");
            var back = Named<Button>(guide, "backButton");
            bool Dies(string place) => Named<Transform>(_scene.ui, place).GetComponentInChildren<Animator>().GetBool("Die");

            var introDone = false;
            BattleGuide.ShowForIntro().Then(() => introDone = true);
            // The trooper chapter's first step: one trooper against one, each falling; no way back.
            Assert.Equal(Models.i18n.Get("battleGuide.trooper.text1"), Named<Text>(guide, "text").text);
            Assert.False(back.gameObject.activeSelf);
            Assert.Equal("12", Named<DamageMatrix>(guide, "damageMatrix").icons[1].damage.text);
            Assert.Equal(new[] { 1f, 0.25f, 0.25f }, new[] { "trooper", "engineer", "support" }.Select(type => Named<CanvasGroup>(guide, type).alpha));
            Assert.Equal("16", Named<DamageMatrix>(guide, "matrixForAssault").icons[0].damage.text);
            Host.Frames(16);
            Assert.True(Dies("left0"));

            // The next step stages five troopers against one; the last is a 2D screen with no way on.
            enter.onClick.Invoke();
            Host.Frames(16);
            Assert.True(Dies("left0") && !Dies("left1"));
            enter.onClick.Invoke();
            Assert.True(!content3D.gameObject.activeSelf && !enter.gameObject.activeSelf && Active(guide, "trooper3"));
            back.onClick.Invoke();
            Assert.True(content3D.gameObject.activeSelf && !Active(guide, "trooper3"));

            // Closing the guide ends the intro's wait; reopened, only the first step's two units stand.
            Named<Button>(guide, "closeButton").onClick.Invoke();
            Assert.True(introDone && !guide.gameObject.activeSelf);
            BattleGuide.ShowForIntro();
            Assert.Equal(2, Named<Transform>(_scene.ui, "battleGuideStage").GetComponentsInChildren<BattleGuideUnit>().Length);
        }
    }
}
