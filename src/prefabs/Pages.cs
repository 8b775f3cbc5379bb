using UnityEngine;

namespace prefabs
{
    // Pages that the HUD and menus only open; their content is not part of these scripts.

    public class NextListPage : MonoBehaviour
    {
    }

    public class MoneyPage : MonoBehaviour
    {
    }

    public class RanksPage : MonoBehaviour
    {
    }

    public class RecruitUnitsPage : MonoBehaviour
    {
    }

    public class Quests : FullscreenWindow
    {
    }

    public class Training : FullscreenWindow
    {
    }

    public class PvpPage : FullscreenWindow
    {
    }

    public class OutpostsPageController : FullscreenWindow
    {
        /// <summary>
        /// The ware type whose outpost shows; null for the first one.
        /// </summary>
        public string type { get; private set; }

        public void SetType(string type)
        {
            this.type = type;
        }

        private void OnDisable()
        {
            type = null;
        }
    }
}

namespace prefabs.menu
{
    public class MenuPage : FullscreenWindow
    {
    }
}

namespace prefabs.group
{
    public class GroupPageController : FullscreenWindow
    {
        public prefabs.ui.fullscreenWindow.group.GroupHappeningWins happeningWins;

        /// <summary>
        /// The page shows the user's group.
        /// </summary>
        private void OnEnable()
        {
            happeningWins.Init(drataVio.models.Models.group);
        }
    }
}

/// <summary>
/// The shop, on one of its pages (e.g. "shop_coins", "shop_skins").
/// </summary>
public class Shop : prefabs.FullscreenWindow
{
    public string page { get; private set; } = "shop_coins";

    /// <summary>
    /// Shows the page shown last.
    /// </summary>
    public void ShowCurrent()
    {
    }

    public void ShowPage(string page)
    {
        this.page = page;
    }
}
