using drataVio.core;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// One cost of an upgrade: an amount, red when more than is available, or a building time.
    /// </summary>
    public class UpgradeResource : MonoBehaviour
    {
        public Text valueText;

        private static readonly Color _missingColor = new Color32(0xC3, 0x5F, 0x5F, 0xFF);

        public void SetValues(int value, int available)
        {
            valueText.text = value.ToString("N0");
            valueText.color = value > available ? _missingColor : Color.white;
        }

        public void SetBuildingTime(int seconds)
        {
            valueText.text = Utilities.FormatTime(seconds);
            valueText.color = Color.white;
        }
    }
}
