/*
 * Lists town decorations and lets the player buy, activate or deactivate each one. DecorationPage
 * creates one DecorationItem per decoration in Awake, skipping those priced -1 unless they are
 * already owned. Each item redraws whenever the user or town model changes. An owned item shows an
 * activate toggle; an unowned one shows its price in money or coins and a buy button. A money
 * purchase the balance cannot cover becomes a coin top-up dialog, and coin purchases always go
 * through a confirmation.
 */
using Constants = drataVio.models.Constants;
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public sealed class DecorationItem : MonoBehaviour
    {
        public Text titleText;
        public Image image;

        public GameObject costsContainer;
        public UpgradeResource costs;
        public Image moneyIcon;
        public Image coinIcon;
        public UpgradeButton2 btnUpgrade;

        public Button btnActivate;
        public Image btnActivateImage;
        public Text btnActivateText;

        /// <summary>
        /// Refresh returns early until Init sets this, because the model listener registered in
        /// OnEnable may fire first.
        /// </summary>
        private Constants.TownDecoration _item;
        private bool _init;

        public void Init(Constants.TownDecoration item)
        {
            _item = item;
            _init = true;
            Refresh();
        }

        private void OnEnable()
        {
            Models.AddListener(Models.Types.user | Models.Types.town, Refresh);
        }

        private void OnDisable()
        {
            Models.RemoveListener(Refresh);
        }

        private void Refresh()
        {
            if (!_init)
            {
                return;
            }

            titleText.text = _item.GetName();
            image.sprite = scene.ResourceHolder.decorationImagesNamed[_item.id];

            bool isActive;
            // The inventory maps a decoration id to its active flag; being present means the
            // decoration is owned.
            var has = Models.user.townDecorationInventory.TryGetValue(_item.id, out isActive);
            costsContainer.SetActive(!has);
            if (has)
            {
                btnUpgrade.SetActive(false);
                btnActivate.SetActive(true);
                var c = btnActivateImage.color;
                // An active decoration dims the activate button to 30% alpha and offers
                // deactivation instead.
                c.a = isActive ? 0.3f : 1f;
                btnActivateImage.color = c;
                btnActivateText.text = Models.i18n.Get(isActive ? "deactivateTownDecoration" : "activateTownDecoration");
            }
            else
            {
                btnUpgrade.SetActive(true);
                btnActivate.SetActive(false);
                // Only the icon for the item's currency is shown; any other currency string hides
                // both icons.
                moneyIcon.SetActive(_item.currency == "money");
                coinIcon.SetActive(_item.currency == "coin");
                if (_item.currency == "money")
                {
                    btnUpgrade.SetStyle(UpgradeButton2.Style.DEFAULT);
                    costs.SetValues(_item.price, Models.town.wares.money);
                }
                else
                {
                    btnUpgrade.SetStyle(UpgradeButton2.Style.COINS);
                    // For coin items the price is passed as both values, so the cost display
                    // compares the price with itself rather than with a balance.
                    costs.SetValues(_item.price, _item.price);
                }
            }
        }

        /// <summary>
        /// Whole-card click: forwards to buy while the buy button is visible, and to activate
        /// otherwise.
        /// </summary>
        public void OnClick()
        {
            if (btnUpgrade.gameObject.activeSelf)
            {
                OnUpgradeButtonClick();
            }
            else
            {
                OnActivateButtonClick();
            }
        }

        public void OnActivateButtonClick()
        {
            if (!btnActivate.interactable || !btnActivate.gameObject.activeSelf)
            {
                return;
            }
            bool isActive;
            // Does nothing if the decoration is no longer in the inventory.
            if (Models.user.townDecorationInventory.TryGetValue(_item.id, out isActive))
            {
                scene.audio.Sound.BUTTON.Play();

                if (isActive)
                {
                    new DeactivateTownDecoration(new ActionButton(btnActivate), _item.id).Run();
                }
                else
                {
                    new ActivateTownDecoration(new ActionButton(btnActivate), _item.id).Run();
                }
            }
        }

        public void OnUpgradeButtonClick()
        {
            if (!btnUpgrade.interactable || !btnUpgrade.gameObject.activeSelf)
            {
                return;
            }
            // Decorations that are already owned cannot be bought again.
            if (Models.user.townDecorationInventory.ContainsKey(_item.id))
            {
                return;
            }

            scene.audio.Sound.BUTTON.Play();

            if (_item.currency == "money")
            {
                // Coins needed to cover a money shortfall. For example, a price of 1,000 with 600
                // money leaves 400 missing, which the dialog text shows next to the coin price.
                var coins = BuyAndStart.GetCoinsForCost(new Ware(_item.price));
                var title = Models.i18n.Get("buyAndStart.decoration.title");
                if (coins > 0)
                {
                    var missing = _item.price - Models.town.wares["money"];
                    var text = Models.i18n.Get("buyAndStart.decoration.resources", "num", missing.ToString("N0"));
                    text += "\n" + Models.i18n.Get("buy.confirm.text", "price", coins.ToString("N0"));
                    Dialog.ConfirmBuy(
                        coins,
                        new BuyAndStartTownDecoration(new ActionButton(btnUpgrade), _item.id, coins),
                        title,
                        text
                    );
                }
                else
                {
                    new BuyTownDecoration(new ActionButton(btnUpgrade), _item.id).Run();
                }
            }
            else
            {
                // Coin-priced items always ask for confirmation at their price.
                Dialog.ConfirmBuy(_item.price, new BuyTownDecoration(new ActionButton(btnUpgrade), _item.id));
            }
        }
    }

    public class DecorationPage : MonoBehaviour
    {
        public GameObject container;
        public DecorationItem prefab;

        private void Awake()
        {
            // Sorts position 4 last, because false sorts before true, then by position and id. For
            // example, positions 4, 1 and 2 come out as 1, 2, 4.
            foreach (var item in
                Models.con.townDecorations.Values
                    .Where(v => v.price != -1 || Models.user.townDecorationInventory.ContainsKey(v.id))
                    .OrderBy(v => v.position == 4)
                    .ThenBy(v => v.position)
                    .ThenBy(v => v.id)
            )
            {
                container.AddInstance(prefab).Init(item);
            }
        }
    }
}
