/*
 * Base class for HUD controllers that flash signed resource changes.
 */
using drataVio.core;

using UnityEngine;
using UnityEngine.UI;


namespace drataVio.scene.ui {
  public abstract class AResourceAnimator : MonoBehaviour {
    static readonly Color _resourceColorGain = new Color32(93, 255, 45, 255);
    static readonly Color _resourceColorLoss = new Color32(255, 0, 0, 255);

    /// <summary>
    /// A zero change shows nothing. Gains show in green and losses in red, and the off-then-on
    /// toggle re-shows an already visible flyer with the new value.
    /// </summary>
    protected void AnimateResourceFlyer(ResourceFlyer flyer, int value) {
      if (value == 0) {
        return;
      }
      flyer.SetActive(false);
      var flyerText = flyer.flyerText;
      flyerText.text = Utilities.ShortNum(value, true);
      flyerText.color = value > 0 ? _resourceColorGain : _resourceColorLoss;
      flyer.SetActive();
    }
  }
}
