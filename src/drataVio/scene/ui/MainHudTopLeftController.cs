/*
 * Keeps the top-left money, energy and coin labels in step with the town and user models while
 * enabled, and flashes changes on flyers. Each handler compares against the last value it saw.
 */
using drataVio.core;
using drataVio.models;
using drataVio.models.types;

using scene.audio;
using scene.ui;

using UnityEngine;
using UnityEngine.UI;

using prefabs;


namespace drataVio.scene.ui {
  public class MainHudTopLeftController : AResourceAnimator {
    public Text money;
    public Text energy;
    public Text coins;

    public ResourceFlyer moneyFlyer;
    public ResourceFlyer coinsFlyer;

    /// <summary>
    /// Holds the last town wares object seen, or null before the first town change, so the first
    /// update animates nothing.
    /// </summary>
    private Ware _prevWares;
    private int _prevCoin = -1;

    void OnEnable() {
      Town.Changed += OnTownChanged;
      User.Changed += OnUserChanged;
    }

    void OnDisable() {
      Town.Changed -= OnTownChanged;
      User.Changed -= OnUserChanged;
    }

    void OnTownChanged() {
      var mt = Models.town;
      var el = mt.GetEnergyLevel();

      energy.text = el.ToString("P0");
      // Energy is a fraction shown as a whole percentage, and it turns red below 0.9. For example,
      // 0.85 shows as 85 percent in red.
      energy.color = el >= 0.9f ? Color.white : Color.red;

      money.text = Utilities.ShortNum(mt.wares.money);
      money.color = mt.wares.money < mt.maxWares.money ? Color.white : Color.red;

      // The change is animated only when the model now holds a different wares object than last
      // time.
      if (_prevWares != null && !ReferenceEquals(mt.wares, _prevWares)) {
        AnimateWares(mt.wares - _prevWares);
      }
      _prevWares = mt.wares;
    }

    void OnUserChanged() {
      var user = Models.user;
      coins.text = user.coin.ToString("N0");
      // A value of -1 means no coin value has been seen yet, so the first notification only
      // records the value.
      if (_prevCoin != -1 && user.coin != _prevCoin) {
        AnimateCoins(user.coin - _prevCoin);
      }
      _prevCoin = Models.user.coin;
    }

    void AnimateWares(Ware ware) {
      // Only non-positive money changes are passed on, and AnimateResourceFlyer drops zero, so
      // only money losses flash.
      if (ware.money <= 0) {
        AnimateResourceFlyer(moneyFlyer, ware.money);
      }
    }

    void AnimateCoins(int amount) {
      AnimateResourceFlyer(coinsFlyer, amount);
    }

    public void OnShowMoneyInfoClick() {
      Sound.BUTTON.Play();
      Window.Show<MoneyPage>();
    }

    public void OnShowRanksPageClick() {
      Sound.BUTTON.Play();
      Window.Show<RanksPage>();
    }

    public void OnShowCoinShopClick() {
      Sound.BUTTON.Play();
      UiController.overlay.ShowCoinShop(false);
    }
  }
}
