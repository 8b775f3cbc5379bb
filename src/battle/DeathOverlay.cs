using UnityEngine;
using UnityEngine.UI;

namespace battle {
  /// <summary>
  /// A red flash over the battle camera when a unit dies, fading out over its duration.
  /// </summary>
  public class DeathOverlay : MonoBehaviour {
    public Image flash;
    public float duration = 0.5f;

    private float _left;

    public void Run() {
      _left = duration;
      flash.SetActive(true);
    }

    private void Update() {
      if (_left <= 0) {
        return;
      }
      _left -= Time.deltaTime;
      var color = flash.color;
      color.a = Mathf.Max(_left, 0) / duration;
      flash.color = color;
      if (_left <= 0) {
        flash.SetActive(false);
      }
    }
  }
}
