/*
 * Frame-by-frame coroutine helpers for the animated overlay, meant to be run with StartCoroutine.
 * Each loop adds Time.deltaTime to an elapsed counter, interpolates with elapsed / duration and
 * yields one frame. Lerp clamps the factor to 0..1, and after the loop the exact end value is set.
 * With a duration of 0 or less the loop never runs and only the end value is applied.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.ui.overlay.animated
{
    public static class Tools
    {
        /// <summary>
        /// Fades the graphic from one alpha value to another over a duration.
        /// </summary>
        /// <param name="image">The <see cref="Graphic" /> to fade.</param>
        /// <param name="start">The opacity to start with.</param>
        /// <param name="end">The opacity to end at.</param>
        /// <param name="duration">The duration of the fade.</param>
        public static IEnumerator FadeAlpha(Graphic image, float start, float end, float duration)
        {
            // The first frame already advances by deltaTime, so the exact start alpha is never
            // shown; the colour's RGB stays as read here.
            var invDuration = 1f / duration;
            var elapsed = 0f;
            var c = image.color;

            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                c.a = Mathf.Lerp(start, end, elapsed * invDuration);
                image.color = c;

                yield return null;
            }
            c.a = end;
            image.color = c;
        }

        /// <summary>
        /// Simply wait for a duration.
        /// </summary>
        /// <param name="duration">The duration to wait for.</param>
        public static IEnumerator Wait(float duration)
        {
            var elapsed = 0f;
            // Yields at least once for any positive duration; nothing is changed, only frames are
            // counted.
            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                yield return null;
            }
        }

        public static IEnumerator FadeScale(Transform target, float start, float end, float duration)
        {
            var invDuration = 1f / duration;
            // Vector2 converts to Vector3 with z set to 0, so the scale's z component is 0 for the
            // whole fade.
            Vector2 startVector = new Vector2(start, start);
            Vector2 endVector = new Vector2(end, end);
            var elapsed = 0f;

            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;

                target.localScale = Vector3.Lerp(startVector, endVector, elapsed * invDuration);

                yield return null;
            }
            target.localScale = endVector;
        }

        public static IEnumerator CountUp(Text target, int start, int end, float duration, Func<int, string> formatter)
        {
            float invDuration = 1f / duration;
            float elapsed = 0f;

            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;

                // The value is rounded each frame; e.g. 0 to 100 over 2 seconds shows 25 at 0.5
                // seconds, and the formatter gets exactly end at the finish.
                var s = Mathf.Lerp(start, end, elapsed * invDuration);
                target.text = formatter(Mathf.RoundToInt(s));

                yield return null;
            }
            target.text = formatter(end);
        }

        public static IEnumerator MoveTo(Transform transform, Vector3 targetPosition, float duration)
        {
            var invDuration = 1f / duration;
            // Iterator bodies start on the first MoveNext, so the start position is read when the
            // coroutine first runs, not when MoveTo is called.
            Vector3 startPosition = transform.position;

            var elapsed = 0f;
            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;

                transform.position = Vector3.Lerp(startPosition, targetPosition, elapsed * invDuration);

                yield return null;
            }
            transform.position = targetPosition;
        }
    }
}
