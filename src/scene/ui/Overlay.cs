using prefabs;
using UnityEngine;

namespace scene.ui
{
    public class Overlay : MonoBehaviour
    {
        public BuildOverlay build;

        /// <summary>
        /// Opens the shop on its coins page; withHistory false starts the fullscreen history anew.
        /// </summary>
        public void ShowCoinShop(bool withHistory)
        {
            if (!withHistory)
            {
                Fullscreen.ClearHistory();
            }
            Fullscreen.Show<Shop>(p => p.ShowPage("shop_coins"));
        }
    }
}
