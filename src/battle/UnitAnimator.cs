/*
 * Plays the effects and sounds tied to one unit's animation events: footsteps, shots and death.
 * Start finds the main camera's CameraShaker and reads the sound setting, and its Changed event
 * then keeps the flag current until OnDestroy. Particle systems play only when assigned, and sound
 * is skipped while the setting is off. Seed makes the random pitch and volume repeatable.
 */
using System;
using drataVio.models;
using scene;
using UnityEngine;
using Settings = drataVio.models.types.Settings;

namespace battle {

  public class UnitAnimator : MonoBehaviour {

    public UnitController unit;

    public ParticleSystem walkingDust;

    public ParticleSystem muzzle;
    public ParticleSystem muzzleProjectile;
    public ParticleSystem muzzleSmoke;
    public ParticleSystem muzzleFlash;

    public ParticleSystem dieFlash;
    public ParticleSystem splatter;

    public AudioSource unitAudio;
    public AudioSource gunAudio;
    public AudioClip stepSound;
    public AudioClip shotSound;
    public AudioClip dieSound;
    public GameObject shadowBlob;

    private CameraShaker _camShaker;
    private System.Random _random = new System.Random();
    
    private bool _animationSound;

    private void Start() {
      _camShaker = Camera.main.GetComponent<CameraShaker>();
      if (_camShaker == null) {
        throw new Exception("illegal state: no CameraShaker found");
      }
      _animationSound = Settings.SOUND.IsEnabled();
      // Keeps the sound flag in step with the setting while the battle runs; OnDestroy
      // unsubscribes.
      Settings.SOUND.Changed += OnSoundChanged;
    }

    private void OnDestroy() {
      Settings.SOUND.Changed -= OnSoundChanged;
    }

    private void OnSoundChanged(bool isEnabled) {
      _animationSound = isEnabled;
    }

    /// <summary>
    /// Two animators seeded alike produce the same sequence of step and shot variations.
    /// </summary>
    public void Seed(int seed) {
      _random = new System.Random(seed);
    }

    public void Step() {
      if (walkingDust) {
        walkingDust.Play();
      }
      if (!_animationSound) {
        return;
      }
      // Next excludes its upper bound, so pitch ranges from 900/1100 ≈ 0.82 to 999/1100 ≈ 0.91 and
      // volume from 0.010 to 0.019, further scaled by 0.4 in PlayOneShot.
      unitAudio.pitch = _random.Next(900, 1000) / 1100.0f;
      unitAudio.volume = _random.Next(10, 20) / 1000.0f;
      unitAudio.PlayOneShot(stepSound, 0.4f);
    }

    public void Shoot() {
      if (muzzle) {
        muzzle.Play();
      }
      if (muzzleProjectile) {
        muzzleProjectile.Play();
      }
      if (muzzleSmoke) {
        muzzleSmoke.Play();
      }
      if (muzzleFlash) {
        muzzleFlash.Play();
      }
      if (_camShaker) {
        _camShaker.Shake(0.01f, 0.2f, 15);
      }
      if (!_animationSound) {
        return;
      }
      // Shot volume varies between 0.75 and 0.999.
      gunAudio.volume = _random.Next(750, 1000) / 1000.0f;
      gunAudio.PlayOneShot(shotSound);
    }

    /// <summary>
    /// Forwards the end of one shooting animation loop to the owning unit, which counts these calls
    /// to finish ShootAt.
    /// </summary>
    public void EndShootAnimation() {
      if (unit) {
        unit.EndShootAnimation();
      }
    }

    public void Die() {
      if (dieFlash) {
        dieFlash.Play();
      }
      if (splatter) {
        splatter.Play();
      }
      if (_camShaker) {
        _camShaker.Shake(0.05f, 0.4f, 15);
      }
      // The shadow is hidden without a null check, so unlike the particle fields it must be
      // assigned.
      shadowBlob.SetActive(false);
      if (!_animationSound) {
        return;
      }
      unitAudio.volume = 1;
      unitAudio.PlayOneShot(dieSound);
    }
  }
}
