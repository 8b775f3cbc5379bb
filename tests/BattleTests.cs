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
using scene.transitions;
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
        /// What the scene's battle prefabs hold: unit prefabs (named by type) with an agent and an
        /// animator with a shoot clip, positions, filled overlays, and the camera's effects.
        /// </summary>
        internal static void Arm(MainScene scene)
        {
            var camera = scene.town.cameraController.camera.gameObject;
            camera.AddComponent<CameraShaker>();
            Host.Fill(camera.AddComponent<DeathOverlay>());
            foreach (var c in new ABattleController[] { scene.town.battleController, scene.town.halloweenBattleController, scene.town.xmasBattleController, scene.town.easterBattleController })
            {
                c.unitPrefabs = new[] { "trooper", "engineer", "guard" }.Select(Unit).ToArray();
                c.attackerPositions = Positions(c.transform, 0);
                c.defenderPositions = Positions(c.transform, 20);
                c.attackerEntry.position = new Vector3(-10, 0, 0);
                foreach (var overlay in new[] { c.attackerOverlay, c.defenderOverlay })
                {
                    Host.Fill(overlay);
                    var icons = new[] { "powerOffensive", "healthOffensive" }.Select(n => Host.Create<BoosterIcon>(n)).ToArray();
                    foreach (var icon in icons) icon.transform.SetParent(overlay.transform, false);
                    typeof(BattlePartyOverlayController).GetField("boosterIcons", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(overlay, icons);
                }
            }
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

        private static GetBattleInfo.Result Result()
        {
            return new GetBattleInfo.Result
            {
                attacker = new UserProfile { name = "Sheriff", userID = 42, image = "1.10.1.20.30.40.0.0.0" },
                defender = new UserProfile { name = "Doc", userID = 8, image = "1.10.3.22.32.40.0.0.0", builtBuildings = new[] { "doc" }, townDecorations = new int[0] },
                attackerParty = new GetBattleInfo.Party
                {
                    units = new Dictionary<string, int> { { "trooper", 100 }, { "engineer", 50 } },
                    positions = new Dictionary<string, int> { { "trooper", 0 }, { "engineer", 1 } },
                    boosters = new[] { "powerOffensive" }
                },
                defenderParty = new GetBattleInfo.Party
                {
                    units = new Dictionary<string, int> { { "guard", 80 } },
                    positions = new Dictionary<string, int> { { "guard", 2 } },
                    boosters = new string[0]
                },
                shots = new[]
                {
                    new GetBattleInfo.Shot { party = Constants.BattlePartyType.defender, unit = "guard", target = "trooper", damage = 30 },
                    new GetBattleInfo.Shot { party = Constants.BattlePartyType.attacker, unit = "trooper", target = "guard", damage = 50 },
                    new GetBattleInfo.Shot { party = Constants.BattlePartyType.attacker, unit = "engineer", target = "guard", damage = 45 }
                }
            };
        }

        private T Units<T>(ABattleController c, Func<UnitController[], T> f)
        {
            return f(c.GetComponentsInChildren<UnitController>());
        }

        // Jobs 23 and 19
        [Fact]
        public void PlaybackRunsTheShotsThroughUnitsAndOverlays()
        {
            var c = _scene.town.battleController;
            Transitions.PanTo(TownController.BattlePlayState.Town(Result()));
            Assert.False(_scene.town.hideDuringBattle[0].activeSelf);
            Assert.True(_scene.town.showDuringBattle[0].activeSelf);
            Assert.Equal(3, Units(c, u => u.Length));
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
            var icons = (BoosterIcon[]) typeof(BattlePartyOverlayController).GetField("boosterIcons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(overlay);
            Assert.Equal(new[] { 0.4f, 1f }, icons.Select(i => i.GetComponentInChildren<CanvasGroup>().alpha));
            Assert.True(overlay.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "rankName").gameObject.activeSelf);

            overlay.SetData(new Npc { name = "Bandits" }, 500);
            Assert.Equal("Bandits", overlay.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "username").text);
            Assert.False(overlay.GetComponentsInChildren<UnityEngine.UI.Text>(true).First(t => t.name == "rankName").gameObject.activeSelf);
            Assert.Equal("500", overlay.start.text);
        }
    }
}
