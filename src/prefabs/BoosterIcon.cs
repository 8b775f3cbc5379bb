/*
 * Shows a booster icon at full opacity when enabled and dims it to 40% through its canvas group
 * otherwise.
 */
using UnityEngine;

namespace prefabs
{
    public sealed class BoosterIcon : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup canvasGroup;

        public void SetEnabled(bool enabled)
        {
            canvasGroup.alpha = enabled ? 1.0f : 0.4f;
        }
    }
}
