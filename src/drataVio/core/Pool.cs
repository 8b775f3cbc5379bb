using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace drataVio.core
{
    /// <summary>
    /// Instances of a prefab kept for reuse, one list per prefab.
    /// </summary>
    public static class Pool
    {
        private static readonly Dictionary<Object, List<Component>> _pools = new Dictionary<Object, List<Component>>();

        public static GOPoolAdder<T> Adder<T>(T prefab) where T : Component
        {
            List<Component> list;
            if (!_pools.TryGetValue(prefab, out list))
            {
                list = new List<Component>();
                _pools[prefab] = list;
            }
            return new GOPoolAdder<T>(prefab, list);
        }

        /// <summary>
        /// The prefab's instances, or null before its first Adder.
        /// </summary>
        public static IEnumerable<T> Get<T>(T prefab) where T : Component
        {
            List<Component> list;
            if (!_pools.TryGetValue(prefab, out list))
                return null;
            return list.ConvertAll(c => (T)c);
        }
    }

    /// <summary>
    /// Hands out the pooled instances in order, creating more as needed; Dispose hides the ones
    /// not handed out.
    /// </summary>
    public class GOPoolAdder<T> : IDisposable where T : Component
    {
        private readonly T _prefab;
        private readonly List<Component> _list;
        private int _used;

        internal GOPoolAdder(T prefab, List<Component> list)
        {
            _prefab = prefab;
            _list = list;
        }

        public T AddTo(GameObject parent)
        {
            T item;
            if (_used < _list.Count)
            {
                item = (T)_list[_used];
                item.transform.SetParent(parent.transform, false);
                item.gameObject.SetActive(true);
            }
            else
            {
                item = parent.AddInstance(_prefab);
                _list.Add(item);
            }
            _used++;
            return item;
        }

        public void Dispose()
        {
            for (var i = _used; i < _list.Count; i++)
            {
                _list[i].gameObject.SetActive(false);
            }
        }
    }
}
