using UnityEngine;
using UnityEngine.UI;

namespace battle {
  /// <summary>
  /// The amount shown over a unit in battle; follows the unit's model until hidden.
  /// </summary>
  public class UnitUiController : MonoBehaviour {
    public Text amount;

    public void SetData(UnitModel model) {
      amount.text = model.amount.ToString("N0");
      model.AmountChanged += (sender, e) => { amount.text = e.newAmount.ToString("N0"); };
    }

    public void HideAllInfo() {
      amount.SetActive(false);
    }
  }
}
