/*
 * Matrix cell that pairs a unit type key with the text for its damage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.battleGuide
{
    public class DamageMatrixIcon : MonoBehaviour
    {
        public string unitType;
        public Text damage;
    }
}
