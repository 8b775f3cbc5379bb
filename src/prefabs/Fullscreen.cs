using System;
using System.Collections.Generic;
using scene.ui;
using UnityEngine;

namespace prefabs
{
    /// <summary>
    /// One fullscreen page at a time; the pages opened before it are kept as history to go back
    /// to.
    /// </summary>
    public static class Fullscreen
    {
        private static readonly List<Component> _history = new List<Component>();

        /// <summary>
        /// Finds the scene's page of type T, runs init on it, hides the page shown before and shows
        /// it on top of the history (a page already in the history moves to the top).
        /// </summary>
        public static T Show<T>(Action<T> init = null) where T : Component
        {
            var page = UiController.FindPage<T>();
            if (init != null)
            {
                init(page);
            }
            var current = Current();
            if (current && current != page)
            {
                current.SetActive(false);
            }
            _history.Remove(page);
            _history.Add(page);
            page.SetActive(true);
            return page;
        }

        /// <summary>
        /// True when a page shown before the current one can be gone back to.
        /// </summary>
        public static bool IsBackAllowed()
        {
            // Pages of a scene that is gone no longer count.
            _history.RemoveAll(p => !p);
            return _history.Count > 1;
        }

        public static void HideKeepingHistory()
        {
            var current = Current();
            if (current)
            {
                current.SetActive(false);
            }
        }

        public static void ClearHistory()
        {
            HideKeepingHistory();
            _history.Clear();
        }

        /// <summary>
        /// Hides the page and drops it from the history; when it was on top, the page before it
        /// shows again.
        /// </summary>
        public static void Hide(Component page)
        {
            var wasCurrent = Current() == page;
            page.SetActive(false);
            _history.Remove(page);
            var previous = Current();
            if (wasCurrent && previous)
            {
                previous.SetActive(true);
            }
        }

        private static Component Current()
        {
            _history.RemoveAll(p => !p);
            return _history.Count > 0 ? _history[_history.Count - 1] : null;
        }
    }

    public abstract class FullscreenWindow : MonoBehaviour
    {
        public virtual void Hide()
        {
            Fullscreen.Hide(this);
        }
    }
}
