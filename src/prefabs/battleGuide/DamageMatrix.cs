using UnityEngine;
using drataVio.models.Constants;

namespace prefabs.battleGuide
{
    /// <summary>
    /// The damage a unit type deals to each unit type, one icon per type.
    /// </summary>
    public class DamageMatrix : MonoBehaviour
    {
        public DamageMatrixIcon[] icons;

        public void ShowWith(Unit unit)
        {
            foreach (var icon in icons)
            {
                icon.damage.text = unit.damage[icon.unitType].ToString("N0");
            }
        }
    }
}
