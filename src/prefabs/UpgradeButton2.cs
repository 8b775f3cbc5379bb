using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// Upgrade or buy button with a label, drawn plain or as a coin purchase.
    /// </summary>
    public class UpgradeButton2 : MonoBehaviour
    {
        public enum Style
        {
            DEFAULT,
            COINS
        }

        public Button button;
        public Text label;
        public Image coinIcon;

        public bool interactable
        {
            get { return button.interactable; }
        }

        public void SetStyle(Style style)
        {
            coinIcon.SetActive(style == Style.COINS);
        }

        public void SetLabel(string text)
        {
            label.text = text;
        }
    }
}
