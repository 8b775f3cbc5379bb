/*
 * Animated unit in the battle guide's 3D scene, driven through UpdateAnimationState by timed
 * promises in BattleGuideContent3D. The static FindTypeByOffenseAndDefense folds related unit
 * types into the six chapter types.
 */
using System;
using drataVio.models;
using UnityEngine;

namespace prefabs.battleGuide
{
    public class BattleGuideUnit : MonoBehaviour
    {
        /// <summary>
        /// Parameter hashes are computed once and shared by all instances, so state changes need no
        /// string lookups.
        /// </summary>
        static readonly int ANIMATOR_DIE = Animator.StringToHash("Die");
        static readonly int ANIMATOR_ATTACK = Animator.StringToHash("IsShooting");

        #pragma warning disable 649
        [SerializeField]
        Animator animator;
        [SerializeField]
        battle.UnitAnimator unitAnim;
        #pragma warning restore 649

        void Awake()
        {
            unitAnim.Seed(Models.user.userID);
        }

        /// <summary>
        /// Each chapter type also accepts one other name, e.g. gunner becomes engineer and response
        /// becomes specops; any other string, including null, returns null.
        /// </summary>
        public static String FindTypeByOffenseAndDefense(String unitType)
        {
            switch (unitType)
            {
                case "trooper":
                case "trooper2":
                    return "trooper";
                case "engineer":
                case "gunner":
                    return "engineer";
                case "support":
                case "support2":
                    return "support";
                case "assault":
                case "assault2":
                    return "assault";
                case "recon":
                case "sniper":
                    return "recon";
                case "specops":
                case "response":
                    return "specops";
                default:
                    return null;
            }
        }

        public void UpdateAnimationState(State state)
        {
            // Die clears the shooting flag before firing the trigger. Cheer has no case and, like
            // any other value, throws.
            switch (state)
            {
                case State.Attacks:
                    animator.SetBool(ANIMATOR_ATTACK, true);
                    break;
                case State.Die:
                    animator.SetBool(ANIMATOR_ATTACK, false);
                    animator.SetTrigger(ANIMATOR_DIE);
                    break;
                case State.Idle:
                    animator.SetBool(ANIMATOR_ATTACK, false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }

        public void EndShootAnimation()
        {
        }

        public enum State
        {
            Attacks,
            Die,
            Idle,
            Cheer
        }
    }
}
