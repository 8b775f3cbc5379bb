/*
 * Moves, turns and animates one battle unit from its UnitModel. Its own PromiseTimer, ticked in
 * Update, drives every timed step: RunToPosition resolves once the NavMeshAgent arrives or, with
 * no path found, after a warp; TurnTo slerps toward a target; ShootAt resolves when the shot
 * animation has looped enough times or the shoot time runs out. SetData comes first, since it
 * seeds the animator's random source and hooks the model so a drop to zero marks the unit dead and
 * plays its death. Static units skip navigation and only keep their UI facing the camera.
 */
using System.Text.RegularExpressions;
using RSG;
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.AI;

namespace battle {

  public class UnitController : MonoBehaviour {
    /// <summary>
    /// Maps slow-down progress, 0 at its start to 1 at the stopping distance, to a relative speed:
    /// full at 0, about a third at 0.9, zero at 1.
    /// </summary>
    private static readonly AnimationCurve STOPPING_SPEEDS = new AnimationCurve(
      new Keyframe(0f, 1f),
      new Keyframe(0.9f, 0.33f, -2f, -2f),
      new Keyframe(1f, 0f, -5.65f, -5.65f)
    );

    private static readonly int ANIMATOR_SPEED = Animator.StringToHash("Speed");
    private static readonly int ANIMATOR_DIE = Animator.StringToHash("Die");
    private static readonly int ANIMATOR_SHOOTING = Animator.StringToHash("IsShooting");
    private static readonly int ANIMATOR_VICTORY = Animator.StringToHash("Victory");

    /// <summary>
    /// Multiplied by elapsed seconds in DoRotate, so a turn ends after about 1 / 0.6 ≈ 1.67 s.
    /// </summary>
    private static readonly float ROTATION_SPEED = 0.6f;

    private static readonly float STOP_RUNNING_DISTANCE = 0.35f;
    private static readonly float STOPPED = 0f;

    private static readonly float ENTERING_SPEED = 1.2f;
    private static readonly float ENTERING_AGENT_SPEED = 5.4f;
    private static readonly float RUNNING_SPEED = 1f;
    private static readonly float RUNNING_AGENT_SPEED = 4.5f;

    private readonly PromiseTimer _promiseTimer = new PromiseTimer();

    public GameObject uiContainer;
    public Animator animator;
    public UnitAnimator unitAnim;
    public NavMeshAgent navMeshAgent;
    public bool isStatic;

    private scene.ACameraController _cameraController;

    public PositionController position { get; private set; }
    public UnitModel model { get; private set; }
    public bool entering { get; private set; }
    public bool running { get; private set; }
    public bool dead { get; private set; }

    private UnitController _lastTarget;
    private UnitUiController _ui;
    private Promise _pendingRunningPromise;
    private Promise _pendingShootingPromise;
    private IPromise _rotationTimerPromise;
    private float _shotDuration;
    private int _shotAnimationLoops;

    public void SetData(UnitModel model) {
      this.model = model;

      unitAnim.Seed(Models.user.userID);

      entering = true;

      // Only a new amount of zero kills the unit; disabling the agent also makes the running wait
      // loops below finish on their next tick.
      model.AmountChanged += (sender, e) => {
        // need this inline dead-check due to "overkills"
        if (e.newAmount == 0) {
          dead = true;
          running = false;
          ShowDeathOverlay();
          animator.SetTrigger(ANIMATOR_DIE);
          uiContainer.GetComponentInChildren<UnitUiController>().HideAllInfo();
          if (navMeshAgent) {
            navMeshAgent.enabled = false;
          }
        }
      };
    }

    public void WarpToPosition(PositionController newPosition) {
      position = newPosition;
      WarpToPosition(position.transform.position);
    }

    public void WarpToPosition(Vector3 pos) {
      if (isStatic) {
        transform.position = pos;
        return;
      }
      navMeshAgent.Warp(pos);
    }

    public IPromise RunToPosition(PositionController newPosition) {
      // On the first run, with no position yet, the unit snaps to face its destination before the
      // smooth turn.
      if (position == null) {
        FaceTo(newPosition.transform);
      }
      position = newPosition;

      if (isStatic) {
        return Promise.Resolved();
      }

      TurnTo(position.transform);

      return RunToPosition(position.transform.position);
    }

    private IPromise RunToPosition(Vector3 pos) {
      // A new run supersedes one still pending: the old promise is taken out of the field before
      // it is rejected with a cancellation.
      if (_pendingRunningPromise != null) {
        var promise = _pendingRunningPromise;
        _pendingRunningPromise = null;
        promise.Reject(new PromiseCancelledException());
      }
      // Already within stopping distance counts as arrived, without enabling the agent.
      if (Vector3.Distance(pos, transform.position) <= navMeshAgent.stoppingDistance) {
        return Promise.Resolved();
      }
      _pendingRunningPromise = new Promise();
      navMeshAgent.enabled = true;
      navMeshAgent.SetDestination(pos);
      // Waits at most 2 seconds for the agent to compute a path, continuing with whichever
      // finishes first.
      return Promise.Race(
        _promiseTimer.WaitFor(2f),
        _promiseTimer.WaitUntil(a => navMeshAgent.hasPath)
      ).Then(() => {
        if (!navMeshAgent.hasPath) {
          // there's no path to the target, simply warp unit to target

          ProcessDestinationReached();

          navMeshAgent.Warp(pos);

          return Promise.Resolved();
        }

        running = true;
        // While entering, which is the first run after SetData, faster animation and agent speeds
        // are used.
        animator.SetFloat(ANIMATOR_SPEED, entering ? ENTERING_SPEED : RUNNING_SPEED);
        navMeshAgent.speed = entering ? ENTERING_AGENT_SPEED : RUNNING_AGENT_SPEED;
        // Squared to compare against a squared distance. With stopping distance 0.15, the slow-down
        // starts 0.5 from the destination, a threshold of 0.25.
        var sqrSlowDownDistance = Mathf.Pow(navMeshAgent.stoppingDistance + STOP_RUNNING_DISTANCE, 2);

        // First phase: full speed until inside the slow-down radius; a disabled agent, as after
        // death, ends the wait at once.
        return _promiseTimer.WaitUntil(a => {
          if (!navMeshAgent.enabled) {
            return true;
          }
          UpdateUiRotation();
          return (transform.position - navMeshAgent.destination).sqrMagnitude < sqrSlowDownDistance;
        }).Then(_promiseTimer.WaitUntilFunc(a => {
          if (!navMeshAgent.enabled) {
            return true;
          }
          UpdateUiRotation();
          var distanceLeft = Vector3.Distance(transform.position, navMeshAgent.destination) - navMeshAgent.stoppingDistance;
          // Progress is the share of the 0.35 slow-down distance already covered; e.g. 0.175 left
          // gives 1 - 0.175 / 0.35 = 0.5, and at 0 left the curve gives speed 0 and the loop ends.
          var relSpeed = STOPPING_SPEEDS.Evaluate(1 - (distanceLeft / STOP_RUNNING_DISTANCE));
          animator.SetFloat(ANIMATOR_SPEED, relSpeed * (entering ? ENTERING_SPEED : RUNNING_SPEED));
          navMeshAgent.speed = relSpeed * (entering ? ENTERING_AGENT_SPEED : RUNNING_AGENT_SPEED);
          return distanceLeft <= 0;
        })).Then(() => {
          // the last frame may differ from the one calculated and overrun within the slowdown distance

          return ProcessDestinationReached();
        });
      });
    }

    /// <summary>
    /// Returns at once when the agent is already disabled, which covers a dead unit; otherwise
    /// stops animation and agent, clears the path, disables the agent and turns back toward the
    /// last shot target.
    /// </summary>
    private IPromise ProcessDestinationReached() {
      if (!navMeshAgent.enabled) {
        return Promise.Resolved();
      }

      entering = false;
      running = false;
      animator.SetFloat(ANIMATOR_SPEED, STOPPED);
      navMeshAgent.speed = STOPPED;
      navMeshAgent.CompleteOffMeshLink();
      navMeshAgent.ResetPath();
      navMeshAgent.enabled = false;

      if (_lastTarget != null) {
        TurnTo(_lastTarget.transform);
      }

      if (_pendingRunningPromise != null) {
        var promise = _pendingRunningPromise;
        _pendingRunningPromise = null;
        promise.Resolve();
      }

      return Promise.Resolved();
    }

    public IPromise GetRunningPromise() {
      // Polls every tick until running is false, which arrival and death both set.
      return _promiseTimer.WaitUntil(a => !running);
    }

    public bool IsOnTargetPosition() {
      // Measured against the assigned position, so a non-static unit needs WarpToPosition or
      // RunToPosition first.
      return isStatic || Vector3.Distance(transform.position, position.transform.position) <= navMeshAgent.stoppingDistance;
    }

    public UnitUiController SetDisplayUi(UnitUiController uiPrefab) {
      // Only one UI instance is kept; the previous one is destroyed before the prefab is added.
      if (_ui != null) {
        Destroy(_ui.gameObject);
      }
      return (_ui = uiContainer.AddInstance(uiPrefab));
    }

    public void RotateUiToCamera(scene.ACameraController cameraController) {
      _cameraController = cameraController;
      UpdateUiRotation();
    }

    private void UpdateUiRotation() {
      if (!_cameraController) {
        Debug.LogError("camera isn't set for update ui rotation at " + gameObject.GetPath());
        return;
      }
      // The point lies opposite the camera's view direction, so LookAt keeps the container
      // parallel to the screen and upright with the camera.
      var camPos = (uiContainer.transform.position + (_cameraController.camera.transform.rotation * Vector3.back));
      var camUp = (_cameraController.camera.transform.rotation * Vector3.up);
      uiContainer.transform.LookAt(camPos, camUp);
    }

    public void TurnTo(Transform target) {
      DoRotate(Quaternion.LookRotation(target.position - transform.position)).Done();
    }

    private IPromise DoRotate(Quaternion targetRotation) {
      // Starting a new turn cancels the one in progress, so only one rotation updates the
      // transform at a time.
      if (_rotationTimerPromise != null) {
        _promiseTimer.Cancel(_rotationTimerPromise);
      }

      float rotationProgress = 0;
      return _rotationTimerPromise = _promiseTimer.WaitWhile(time => {
        // Slerp starts each tick from the current rotation with growing progress, so the turn
        // eases in and stops once progress passes 1.
        rotationProgress = ROTATION_SPEED * time.elapsedTime;
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationProgress);

        UpdateUiRotation();

        return rotationProgress <= 1f;
      });
    }

    public void FaceTo(Transform target) {
      transform.rotation = Quaternion.LookRotation(target.position - transform.position);
    }

    public IPromise ShootAt(UnitController target, float shootTime) {
      // A dead unit resolves at once and plays nothing.
      if (dead) {
        return Promise.Resolved();
      }

      _lastTarget = target;
      TurnTo(_lastTarget.transform);

      // The shooting pose is set only while standing; a running unit keeps running.
      animator.SetBool(ANIMATOR_SHOOTING, !running);

      var singleShotTime = GetShotDuration();
      // E.g. shootTime 2.5 with a 0.8 s clip gives 3 loops, resolved by the third
      // EndShootAnimation or by the timer at 2.5 s; when shootTime is shorter than one clip the
      // count is 0 and only the timer ends the shot.
      _shotAnimationLoops = Mathf.FloorToInt(shootTime / singleShotTime);

      _pendingShootingPromise = new Promise();
      return Promise.Race(
        _pendingShootingPromise,
        _promiseTimer.WaitFor(shootTime)
      ).Then(() => {
        animator.SetBool(ANIMATOR_SHOOTING, false);
      });
    }

    private float GetShotDuration() {
      // The first clip whose name contains shoot or attack, ignoring case, sets the cached
      // duration; a controller with no such clip throws.
      if (_shotDuration > 0) {
        return _shotDuration;
      }
      foreach (var clip in animator.runtimeAnimatorController.animationClips) {
        if (Regex.Match(clip.name, "shoot|attack", RegexOptions.IgnoreCase).Success) {
          return (_shotDuration = clip.length);
        }
      }
      throw new System.Exception("shot duration could not be determined!");
    }

    public void EndShootAnimation() {
      // Called once per animation loop from UnitAnimator; reaching exactly zero resolves the
      // pending shot.
      if (--_shotAnimationLoops == 0) {
        var promise = _pendingShootingPromise;
        _pendingShootingPromise = null;
        promise.Resolve();
      }
    }

    public void CheerIfAlive() {
      if (dead) {
        return;
      }
      animator.SetTrigger(ANIMATOR_VICTORY);
    }

    public void ShowDeathOverlay() {
      Camera.main.GetComponent<DeathOverlay>().Run();
    }

    private void Update() {
      // Advances every wait, turn and run of this controller by the frame time; without it none of
      // these promises completes.
      _promiseTimer.Update(Time.deltaTime);
      if (isStatic) {
        // Static units never run, so their UI is turned toward the camera every frame here
        // instead.
        UpdateUiRotation();
        return;
      }
    }

    public void EnableVfx() {
      // Find looks only among direct children named vfx; none found is ignored.
      var vfx = transform.Find("vfx");
      if (vfx) {
        vfx.SetActive(true);
      }
    }

    public void DisableVfx() {
      var vfx = transform.Find("vfx");
      if (vfx) {
        vfx.SetActive(false);
      }
    }
  }
}
