/*
 * Handles an upgrade click for a building and ignores it when the button is inactive or not
 * interactable. If an upgrade is already running, it asks to finish it for coins. Otherwise it
 * totals the coins for missing money plus the town's job coins, then either confirms that coin
 * purchase with an explanation or starts the upgrade directly.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine.UI;

namespace prefabs
{
    public static class BuildingHelper
    {
        public static void HandleUpgrade(UpgradeButton2 btnUpgrade, Town.Building model)
        {
            HandleUpgrade(btnUpgrade.button, model);
        }

        public static void HandleUpgrade(Button btnUpgrade, Town.Building model)
        {
            if (!btnUpgrade.interactable || !btnUpgrade.gameObject.activeSelf)
            {
                return;
            }

            scene.audio.Sound.BUTTON.Play();

            var next = model.GetNext();
            if (next != null)
            {
                Dialog.ConfirmBuy(next.GetCompletionCoins(), new FinishNext(new ActionButton(btnUpgrade), next.nextID));
            } else
            {
                var coinCost = BuyAndStart.GetCoinsForCost(model.upgradeCosts);
                var coinCostToStartBuilding = Models.town.GetJobCoins();
                // For example, 40 coins for missing money plus 10 job coins asks for 50 coins in
                // one dialog.
                var coins = coinCost + coinCostToStartBuilding;
                if (coins > 0)
                {
                    var title = Models.i18n.Get("buyAndStart.building.title");
                    var text = string.Empty;
                    if (coinCostToStartBuilding > 0)
                    {
                        text = Models.i18n.Get("buyAndStart.building.job");
                    }
                    if (coinCost > 0)
                    {
                        // The missing money amount appears in the text, with the resources
                        // sentence placed before the job sentence and the price line last.
                        var missing = model.upgradeCosts.money - Models.town.wares.money;
                        text = Models.i18n.Get("buyAndStart.building.resources", "num", missing.ToString("N0")) + " " + text;
                    }
                    text += "\n" + Models.i18n.Get("buy.confirm.text", "price", coins.ToString("N0"));
                    Dialog.ConfirmBuy(
                        coins,
                        new BuyAndStartBuilding(new ActionButton(btnUpgrade), model, coins),
                        title,
                        text
                    );
                }
                else
                {
                    new UpgradeBuilding(new ActionButton(btnUpgrade), model).Run();
                }
            }
        }
    }
}
