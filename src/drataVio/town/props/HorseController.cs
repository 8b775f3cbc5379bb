/*
 * Idle animation loop: after a random wait of 5 to 15 seconds it fires one of two triggers, and
 * each animation exit reported to this listener starts the next wait. Update advances the loop's
 * own timer.
 */
using drataVio.animations;

using RSG;

using UnityEngine;

using Animator = UnityEngine.Animator;


namespace drataVio.town.props {
  public class HorseController : MonoBehaviour, IAnimationExitListener {
    public Animator animator;

    private static readonly int ANIMATOR_LOOK_AROUND = Animator.StringToHash("lookAround");
    private static readonly int ANIMATOR_MOVING = Animator.StringToHash("moving");

    private readonly IPromiseTimer _promiseTimer = new PromiseTimer();

    void Update() {
      _promiseTimer.Update(Time.deltaTime);
    }

    void Start() {
      WaitAndStartNextAnimation().Done();
    }

    public void OnAnimationExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
      WaitAndStartNextAnimation().Done();
    }

    IPromise WaitAndStartNextAnimation() {
      return _promiseTimer.WaitFor(Random.Range(5f, 15f)).Then(HandleNextAnimation);
    }

    void HandleNextAnimation() {
      // Random.Range(1, 3) returns 1 or 2, so each trigger is picked about half the time.
      animator.SetTrigger(Random.Range(1, 3) > 1 ? ANIMATOR_LOOK_AROUND : ANIMATOR_MOVING);
    }
  }
}
