using System;
using scene.ui;
using UnityEngine;

namespace prefabs
{
    /// <summary>
    /// One window page at a time, over the fullscreen pages.
    /// </summary>
    public static class Window
    {
        private static Component _current;

        /// <summary>
        /// Finds the scene's page of type T, runs init on it, hides the window shown before and
        /// shows it.
        /// </summary>
        public static T Show<T>(Action<T> init = null) where T : Component
        {
            var page = UiController.FindPage<T>();
            if (init != null)
            {
                init(page);
            }
            if (_current && _current != page)
            {
                _current.SetActive(false);
            }
            _current = page;
            page.SetActive(true);
            return page;
        }

        public static void HideSilently()
        {
            if (_current)
            {
                _current.SetActive(false);
            }
            _current = null;
        }
    }
}
