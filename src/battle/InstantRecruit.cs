/*
 * Offers a button that tops up battle units in one step. DoRefresh counts units still recruitable
 * plus those next in training, hides the button when that sum is zero, and otherwise shows it with
 * an inventory icon if the user holds a units item or a coins icon if not. A click consumes that
 * item, or asks the user to confirm a coin price made of buying the missing units and finishing
 * their training. The static Refresh reaches the last awakened instance so other code can update
 * the button.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using prefabs.ui.overlay.animated;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using Reward = models.types.Reward;

namespace battle {

  public class InstantRecruit : MonoBehaviour {
    [SerializeField]
    private Button _button;
    [SerializeField]
    private Text _amount;
    [SerializeField]
    private Image _inventoryImg;
    [SerializeField]
    private Image _coinsImg;

    /// <summary>
    /// Set in Awake and not cleared here, so Refresh acts on the most recently awakened instance,
    /// and Unity's bool check skips it once destroyed.
    /// </summary>
    private static InstantRecruit _instance;

    private void Awake() {
      _instance = this;
      DoRefresh();
      _button.onClick.AddListener(OnRefillClick);
    }

    public static void Refresh() {
      if (_instance) {
        _instance.DoRefresh();
      }
    }

    private void DoRefresh() {
      var count = UnitClass.BATTLE.GetRecruitableUnitCount() + UnitClass.BATTLE.GetNextUnitCount();
      if (count <= 0) {
        _button.SetActive(false);
        return;
      }
      _amount.text = "+" + count.ToString("N0");

      bool isRefillable = Models.user.inventory.GetUnitsItem() != null;
      _inventoryImg.SetActive(isRefillable);
      _coinsImg.SetActive(!isRefillable);
      _button.SetActive(true);
    }

    private void OnRefillClick() {
      var freeUnits = UnitClass.BATTLE.GetRecruitableUnitCount();
      var nextUnits = UnitClass.BATTLE.GetNextUnitCount();
      var toFillUp = freeUnits + nextUnits;
      if (toFillUp <= 0) {
        Debug.LogError("nothing to refill");
        return;
      }
      Sound.BUTTON.Play();

      Reward inventoryUnits = Models.user.inventory.GetUnitsItem();
      if (inventoryUnits != null) {
        // A result with deltaCharges of zero or less means no charge was used, which is reported
        // in a dialog instead of the reward overlay.
        new ConsumeInventoryItem(new ActionButton(_button), inventoryUnits, string.Empty).Run(itemConsumedResult => {
            if (itemConsumedResult.deltaCharges <= 0) {
              Dialog.Ok(Models.i18n.Get("inventory_notConsumable_title"), Models.i18n.Get("inventory_notConsumable_text"));
            } else {
              AnimatedOverlay.Show(itemConsumedResult);
            }
          });
      } else {
        var unitsClass = UnitClass.BATTLE;
        var trainingUnit = unitsClass.GetFirstUnit();
        // Only the free units are bought, at one unit's cost multiplied by their count.
        var cost = trainingUnit.costs * freeUnits;
        var buyAndStartCoins = BuyAndStart.GetCoinsForCost(cost);

        int finishCoins;
        Town.NextEntry next = Models.town.GetNext(Town.NextEntry.Clazz.unitBattle);
        if (next != null) {
          // With training under way, the time is what is left of the current batch plus its
          // average time per unit times the free units; e.g. 60 s left on a 300 s batch of 10 with
          // 4 free units gives 60 + 30 × 4 = 180 s.
          double secondsLeft = (next.dtEnd - App.ServerNow).TotalSeconds;
          double spent = (next.dtEnd - next.dtStart).TotalSeconds;
          finishCoins = BuyAndStart.GetCoinsForTime(secondsLeft + spent / next.num * freeUnits);
        } else {
          finishCoins = BuyAndStart.GetCoinsForTime(trainingUnit.GetDuration() * freeUnits);
        }

        var title = Models.i18n.Get("buyAndFinish.title");
        var message = Models.i18n.Get(buyAndStartCoins > 0 ? "buyAndFinish.buyAndStart.message" : "buyAndFinish.message", "money", Utilities.ShortNum(cost.money, false), "buyAndStartCoins", buyAndStartCoins.ToString("N0"), "finishCoins", finishCoins.ToString("N0"));
        var totalCoins = buyAndStartCoins + finishCoins;

        // The dialog charges both coin amounts together, while the action fills toFillUp units,
        // free and next alike.
        Dialog.ConfirmBuy<DefaultResult>(totalCoins, new BuyAndFinishUnits(new ActionButton(_button), unitsClass, toFillUp, totalCoins), title, message);
      }
    }
  }
}
