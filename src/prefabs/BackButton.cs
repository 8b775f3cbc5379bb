/*
 * On enable, makes the back button clickable only when Fullscreen reports that going back is
 * allowed.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class BackButton : MonoBehaviour
    {
        public Button button;

        [Conditional("DEBUG")]
        private void OnEnable()
        {
            button.interactable = Fullscreen.IsBackAllowed();
        }
    }
}
