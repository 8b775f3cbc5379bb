/*
 * Runs the train in a loop: it starts hidden at start, waits a random 45 to 180 seconds, travels
 * to end, then hides again and waits for the next run. Update advances the promise timer that
 * drives every step.
 */
using RSG;

using UnityEngine;

using Animator = UnityEngine.Animator;


namespace drataVio.town.props {
  public class TrainSystem : MonoBehaviour {
    public GameObject train;

    public Animator trainAnimator;

    public Transform start;
    public Transform end;

    public ParticleSystem smoke;
    public ParticleSystem steam;

    public AnimationCurve positionCurve;
    public AnimationCurve wheeleCurve;

    public float speed;

    private static readonly int ANIMATOR_WHEEL_SPEED = Animator.StringToHash("wheelSpeed");

    private readonly IPromiseTimer _promiseTimer = new PromiseTimer();

    void Update() {
      _promiseTimer.Update(Time.deltaTime);
    }

    void Start() {
      train.transform.position = start.position;
      train.SetActive(false);
      WaitForNextTrain().Done();
    }

    IPromise WaitForNextTrain() {
      return _promiseTimer.WaitFor(Random.Range(45f, 180f)).Then(StartTrain);
    }

    IPromise StartTrain() {
      train.SetActive(true);
      return _promiseTimer.WaitUntil(timeData => {
        // Progress p grows by speed per second, and the run ends at p >= 1, so it lasts 1 / speed
        // seconds. For example, a speed of 0.1 takes 10 seconds. The same p sets the particle time
        // and samples both curves.
        var p = timeData.elapsedTime * speed;
        smoke.time = p;
        steam.time = p;
        trainAnimator.SetFloat(ANIMATOR_WHEEL_SPEED, wheeleCurve.Evaluate(p));
        train.transform.position = Vector3.Lerp(start.position, end.position, positionCurve.Evaluate(p));
        return p >= 1;
      }).Then(() => { train.SetActive(false); }).Then(WaitForNextTrain);
    }
  }
}
