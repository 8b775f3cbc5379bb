/*
 * Shows or hides this event's scenery by toggling its GameObject.
 */
using UnityEngine;

namespace prefabs.specialEvents
{
    public class SpecialEvent : MonoBehaviour
    {
        public void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);
        }
    }
}
