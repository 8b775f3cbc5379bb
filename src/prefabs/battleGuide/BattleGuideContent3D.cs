/*
 * Plays the small 3D battle of a guide step. Each side's unit prefab is spawned once per unit
 * count at fixed positions, and timed promises switch every instance to attacking, then to dying
 * or, for survivors, back to idle. Refresh computes one shared end time from the larger die count
 * and builds both sides. Every timer promise is kept so CleanUp can cancel it and remove the
 * spawned units; this happens before each Refresh and when the component is disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio;
using RSG;
using UnityEngine;

namespace prefabs.battleGuide
{
    public class BattleGuideContent3D : MonoBehaviour
    {
        /// <summary>
        /// Delays in seconds as passed to the promise timer. DIE_ATTACK_DELAY spaces consecutive
        /// deaths, and the bullet delays offset each death after the shot depending on the opponent
        /// type.
        /// </summary>
        static float ATTACK_START_DELAY = 1f;
        static float BULLET_START_DELAY = 0.5f;
        static float BULLET_DELAY_ENGINEER = 0.8f;
        static float BULLET_DELAY_SPECOPS_FIRST = 0.05f;
        static float BULLET_DELAY_SPECOPS_SECOND = 0.6f;
        static float DIE_ATTACK_DELAY = 1.667f;

        #pragma warning disable 649
        [SerializeField]
        BattleGuideUnit[] unitPrefabsLeft;
        [SerializeField]
        BattleGuideUnit[] unitPrefabsRight;
        [SerializeField]
        Transform[] leftPositions;
        [SerializeField]
        Transform[] rightPositions;
        #pragma warning restore 649

        readonly List<IPromise> _promises = new List<IPromise>();

        void OnDisable()
        {
            CleanUp();
        }

        public void Refresh(BattleGuideScenario.Chapter.Step state)
        {
            CleanUp();

            // Create Units
            var deadMax = (Mathf.Max(state.GetUnit().die, state.GetEnemy().die) - 1) * DIE_ATTACK_DELAY;
            // deadMax is the gap from the first death to the last: with the larger die count at 5
            // it is (5 - 1) * 1.667 = 6.668 seconds.
            CreateUnitsWithDelayedActions(state.GetUnit(), leftPositions, unitPrefabsLeft, deadMax, state.GetEnemy().type);
            CreateUnitsWithDelayedActions(state.GetEnemy(), rightPositions, unitPrefabsRight, deadMax, state.GetUnit().type);
        }

        void CreateUnitsWithDelayedActions(BattleGuideScenario.Unit unit, Transform[] positions,
            BattleGuideUnit[] prefabs, float deadMax, String opponentType)
        {
            // The prefab's GameObject name, lowercased, has to equal the unit type; First throws
            // if none matches.
            var unitPrefab = prefabs.First(e => e.name.ToLower() == unit.type);

            var diedUnits = 0;
            for (var i = 0; i < unit.num; i++)
            {
                // positions needs at least unit.num entries; the scenario uses at most 5 per side.
                var guideUnit = Instantiate(unitPrefab, positions[i]);

                // Attack Delay
                var promise = App.promiseTimer.WaitFor(ATTACK_START_DELAY);
                promise.Then(() =>
                {
                    guideUnit.UpdateAnimationState(BattleGuideUnit.State.Attacks);
                }).Done();
                _promises.Add(promise);

                // The first die instances by index die and the rest survive, since diedUnits only
                // grows in this branch.
                if (unit.die > diedUnits)
                {
                    // Die Delay
                    var dieDelay = ATTACK_START_DELAY;

                    // Against specops deaths come in pairs; for 5 dying recon, diedUnits 0 to 4
                    // give 1.05, 1.6, 2.717, 3.267 and 4.384 seconds.
                    if (opponentType == "specops")
                    {
                        dieDelay +=
                            Mathf.Floor(diedUnits / 2f) * DIE_ATTACK_DELAY + // every 2nd die after the first round of fights
                            (i % 2 == 0 ? BULLET_DELAY_SPECOPS_FIRST : BULLET_DELAY_SPECOPS_SECOND); // first pair of bullets is extreme fast and the second a bit slower
                    }
                    else
                    {
                        dieDelay += diedUnits * DIE_ATTACK_DELAY + // The unit is killed after he shoots
                                    (opponentType == "engineer" ? BULLET_DELAY_ENGINEER : BULLET_START_DELAY); // Engineer has another bullet deploy animation
                    }

                    var dieDelayPromise = App.promiseTimer.WaitFor(dieDelay);
                    dieDelayPromise.Then(() =>
                    {
                        guideUnit.UpdateAnimationState(BattleGuideUnit.State.Die);
                    }).Done();
                    _promises.Add(dieDelayPromise);

                    diedUnits++;
                }
                else
                {
                    // Specops halves the shared time and rounds up to whole seconds to match its
                    // paired kills: 6.668 becomes 4, so the survivor idles at 5 seconds.
                    var runningMax = deadMax;
                    if (unit.type == "specops")
                        runningMax = Mathf.Ceil(deadMax / 2f);

                    var promiseRunning = App.promiseTimer.WaitFor(ATTACK_START_DELAY + runningMax);
                    promiseRunning.Then(() =>
                    {
                        guideUnit.UpdateAnimationState(BattleGuideUnit.State.Idle);
                    });
                    _promises.Add(promiseRunning);
                }
            }
        }

        void CleanUp()
        {
            // Cancelling through the timer keeps pending state changes from reaching units that
            // are about to be destroyed.
            foreach (var promise in _promises)
                App.promiseTimer.Cancel(promise);
            _promises.Clear();
            ClearPosition(leftPositions);
            ClearPosition(rightPositions);
        }

        void ClearPosition(Transform[] positions)
        {
            foreach (var position in positions)
            {
                // One BattleGuideUnit per position is removed, the first found under it; Destroy
                // takes effect at the end of the frame.
                var unit = position.GetComponentInChildren<BattleGuideUnit>();
                if (unit) Destroy(unit.gameObject);
            }
        }
    }
}
