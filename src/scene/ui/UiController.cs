/*
 * Copies its scene references into statics in Awake, so other code can reach the HUD, the overlay,
 * the dialog view and the pages without holding a reference. FindPage then searches those pages.
 */
using System;
using drataVio.models;
using prefabs;
using UnityEngine;
using UnityEngine.UI;

namespace scene.ui
{
    /// <summary>
    /// Publishes the HUD, the overlay, the dialog and the pages that the scene gives it.
    /// </summary>
    public class UiController : MonoBehaviour
    {
        /// <summary>
        /// Shared button colour transition: white normally, slightly grey when highlighted, darker
        /// when pressed and half transparent when disabled.
        /// </summary>
        public static readonly ColorBlock DEFAULT_COLORS = new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.96f, 0.96f, 0.96f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
            colorMultiplier = 1,
            fadeDuration = 0.1f
        };

        public static HeadUpDisplay headUpDisplay { get; private set; }
        public static Overlay overlay { get; private set; }

        public HeadUpDisplay hud;
        public Overlay overlays;
        public DialogView dialog;
        public GameObject[] pages;

        private static GameObject[] _pages;

        private void Awake()
        {
            headUpDisplay = hud;
            overlay = overlays;
            Dialog.view = dialog;
            _pages = pages;
        }

        /// <summary>
        /// The page of type T among the scene's pages.
        /// </summary>
        public static T FindPage<T>() where T : Component
        {
            // Pages are searched in array order and the first match wins; before Awake has run,
            // _pages is null and the loop throws.
            foreach (var page in _pages)
            {
                var component = page.GetComponent<T>();
                if (component)
                {
                    return component;
                }
            }
            throw new InvalidOperationException("no page " + typeof(T).Name);
        }
    }
}
