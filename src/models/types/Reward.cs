using drataVio.models;
using UnityEngine;

namespace models.types {
  /// <summary>
  /// An inventory item or a reward: its class (units, resource, booster...), type and amount.
  /// </summary>
  public sealed class Reward {
    public string clazz;
    public string type;
    public int amount;

    public string GetCaption() {
      return Models.i18n.Get("reward." + clazz + "." + type, "amount", amount.ToString("N0"));
    }

    public string GetDescription() {
      return Models.i18n.Get("reward." + clazz + "." + type + ".text", "amount", amount.ToString("N0"));
    }

    public Sprite GetSprite() {
      return Resources.Load<Sprite>("rewards/" + clazz + "." + type);
    }

    public override string ToString() {
      return "reward(" + clazz + ", " + type + ", " + amount + ")";
    }
  }
}
