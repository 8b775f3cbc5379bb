using UnityEngine;

namespace drataVio.animations
{
    /// <summary>
    /// The animator state's behaviour: when the state ends, the listeners on the animator's object
    /// hear of it.
    /// </summary>
    public class AnimationExitBehaviour : StateMachineBehaviour
    {
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            foreach (var listener in animator.GetComponents<IAnimationExitListener>())
            {
                listener.OnAnimationExit(animator, stateInfo, layerIndex);
            }
        }
    }
}
