/*
 * Binds each build card to the town building named after the card's GameObject when the page is
 * enabled. On disable it unbinds them all, which releases their event handlers and timers.
 */
using drataVio.models;
using UnityEngine;

namespace prefabs
{
    public class BuildPageItems : MonoBehaviour
    {
        public BuildItem[] buildItems;

        private bool _initialized;

        private void OnEnable()
        {
            foreach (var buildItem in buildItems)
            {
                buildItem.Init(Models.town.buildings[buildItem.name]);
            }
            _initialized = true;
        }

        private void OnDisable()
        {
            if (!_initialized)
            {
                return;
            }
            foreach (var buildItem in buildItems)
            {
                buildItem.DeInit();
            }
        }
    }
}
