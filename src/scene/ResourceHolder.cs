/*
 * Lazily loads sprites from Resources folders, with one cache per folder, keyed by an int id or a
 * string name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace scene
{
    /// <summary>
    /// The game's art by id or name, loaded from Resources on first use.
    /// </summary>
    public static class ResourceHolder
    {
        public class Bundle<TKey, TValue> where TValue : Object
        {
            private readonly string _path;
            /// <summary>
            /// Loaded objects per key, filled only by the indexer.
            /// </summary>
            private readonly Dictionary<TKey, TValue> _loaded = new Dictionary<TKey, TValue>();

            public Bundle(string path)
            {
                _path = path;
            }

            public TValue this[TKey key]
            {
                get
                {
                    TValue value;
                    // Reloads when the key is new, or when the cached object has been destroyed or
                    // was never found, since a Unity object tests false in those cases.
                    if (!_loaded.TryGetValue(key, out value) || !value)
                    {
                        // The key goes into the path as text, so avatarItemsNamed[3] loads
                        // avatarItems/3 and logosNamed["npc"] loads logos/npc. A missing asset
                        // yields null, which is stored and retried on the next read.
                        value = Resources.Load<TValue>(_path + "/" + key);
                        _loaded[key] = value;
                    }
                    return value;
                }
            }
        }

        /// <summary>
        /// Int-keyed bundles, read by numeric id.
        /// </summary>
        public static readonly Bundle<int, Sprite>
            avatarItemsNamed = new Bundle<int, Sprite>("avatarItems"),
            avatarBgNamed = new Bundle<int, Sprite>("avatarBg"),
            avatarStarsNamed = new Bundle<int, Sprite>("avatarStars"),
            avatarFrameNamed = new Bundle<int, Sprite>("avatarFrame"),
            avatarIconsNamed = new Bundle<int, Sprite>("avatarIcons"),
            positionIconsNamed = new Bundle<int, Sprite>("positionIcons"),
            achievementsNamed = new Bundle<int, Sprite>("achievements"),
            mapImagesNamed = new Bundle<int, Sprite>("mapImages"),
            decorationImagesNamed = new Bundle<int, Sprite>("decorationImages"),
            rankIconsNamed = new Bundle<int, Sprite>("rankIcons");

        public static readonly Bundle<string, Sprite>
            unitsNamed = new Bundle<string, Sprite>("units"),
            buildingsNamed = new Bundle<string, Sprite>("buildings"),
            unitIconsGreenNamed = new Bundle<string, Sprite>("unitIconsGreen"),
            unitIconsRedNamed = new Bundle<string, Sprite>("unitIconsRed"),
            logosNamed = new Bundle<string, Sprite>("logos");
    }
}
