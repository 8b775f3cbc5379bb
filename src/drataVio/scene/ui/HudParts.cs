using UnityEngine;
using UnityEngine.UI;


namespace drataVio.scene.ui {
  /// <summary>
  /// A gain or loss label that shows for a moment each time it is activated.
  /// </summary>
  public class ResourceFlyer : MonoBehaviour {
    const float SHOW_SECONDS = 1.5f;

    public Text flyerText;

    float _shownAt;

    void OnEnable() {
      _shownAt = Time.time;
    }

    void Update() {
      if (Time.time - _shownAt >= SHOW_SECONDS) {
        gameObject.SetActive(false);
      }
    }
  }

  /// <summary>
  /// A hint laid over a HUD button while the intro runs.
  /// </summary>
  public class IntroOverlay : MonoBehaviour {
    public void Disable() {
      gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Marks a HUD button hidden while the intro runs.
  /// </summary>
  public class DisableDuringIntro : MonoBehaviour {
  }

  public class GroupWarCountdown : MonoBehaviour {
  }

  public class GroupWarStandings : MonoBehaviour {
  }
}
