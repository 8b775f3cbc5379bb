/*
 * Components on an animator's object that AnimationExitBehaviour notifies when a state exits.
 */
using UnityEngine;

namespace drataVio.animations
{
    public interface IAnimationExitListener
    {
        void OnAnimationExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
    }
}
