using UnityEngine;

namespace battle {
  /// <summary>
  /// Shakes the camera sideways: count swings of the given amount, fading out over the duration,
  /// then back to where it was.
  /// </summary>
  public class CameraShaker : MonoBehaviour {
    private Vector3 _origin;
    private float _amount;
    private float _duration;
    private int _count;
    private float _elapsed;
    private bool _shaking;

    public void Shake(float amount, float duration, int count) {
      if (!_shaking) {
        _origin = transform.localPosition;
      }
      _amount = amount;
      _duration = duration;
      _count = count;
      _elapsed = 0;
      _shaking = true;
    }

    private void Update() {
      if (!_shaking) {
        return;
      }
      _elapsed += Time.deltaTime;
      if (_elapsed >= _duration) {
        transform.localPosition = _origin;
        _shaking = false;
        return;
      }
      var phase = _elapsed / _duration;
      var offset = Mathf.Sin(phase * _count * Mathf.PI * 2) * _amount * (1 - phase);
      transform.localPosition = _origin + Vector3.right * offset;
    }
  }
}
