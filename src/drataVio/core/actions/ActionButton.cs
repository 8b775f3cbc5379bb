using System.Linq;
using prefabs;
using UnityEngine.UI;

namespace drataVio.core.actions {
    /// <summary>
    /// The buttons that start an action; they are not interactable while its request runs.
    /// </summary>
    public sealed class ActionButton {
        private readonly Button[] _buttons;

        public ActionButton(params Button[] buttons) {
            _buttons = buttons;
        }

        public ActionButton(params UpgradeButton2[] buttons) {
            _buttons = buttons.Select(b => b.button).ToArray();
        }

        public void SetInteractable(bool interactable) {
            foreach (var b in _buttons) {
                b.interactable = interactable;
            }
        }
    }
}
