using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using UnityEngine;

namespace drataVio.core
{
    public static class Extensions
    {
        /// <summary>
        /// A copy of the prefab under parent; it keeps the prefab's active state, as Instantiate does.
        /// </summary>
        public static T AddInstance<T>(this GameObject parent, T prefab) where T : Component
        {
            return UnityEngine.Object.Instantiate(prefab, parent.transform);
        }

        /// <summary>
        /// The names from the root down, e.g. "Canvas/Hud/Button".
        /// </summary>
        public static string GetPath(this GameObject go)
        {
            var path = go.name;
            for (var t = go.transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return path;
        }

        /// <summary>
        /// The point where the ray meets the plane; a ray that misses it gives the point at its
        /// distance (behind the origin for a ray pointing away).
        /// </summary>
        public static Vector3 GetIntersection(this Plane plane, Ray ray)
        {
            float distance;
            plane.Raycast(ray, out distance);
            return ray.GetPoint(distance);
        }

        public static Func<IPromise> WaitUntilFunc(this IPromiseTimer timer, Func<TimeData, bool> predicate)
        {
            return () => timer.WaitUntil(predicate);
        }

        /// <summary>
        /// The same seed gives the same order.
        /// </summary>
        public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source, int seed)
        {
            var random = new System.Random(seed);
            var list = source.ToList();
            for (var i = list.Count - 1; i > 0; i--)
            {
                var j = random.Next(i + 1);
                var tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
            return list;
        }
    }
}
