/*
 * Refreshes the top-right labels for cattle, gold, fur and wood on each town change while enabled.
 * Each resource's container is shown only when the map has a transport entry under that name.
 * Changes flash per resource against the previous wares snapshot, and the click handlers open the
 * outposts page, optionally set to one type.
 */
using drataVio.core;
using drataVio.models;
using drataVio.models.types;

using scene.audio;

using UnityEngine;
using UnityEngine.UI;

using prefabs;


namespace drataVio.scene.ui {
  public class MainHudTopRightController : AResourceAnimator {
    public Text cattle;
    public Text gold;
    public Text fur;
    public Text wood;

    public ResourceFlyer cattleFlyer;
    public ResourceFlyer goldFlyer;
    public ResourceFlyer furFlyer;
    public ResourceFlyer woodFlyer;

    public GameObject cattleContainer;
    public GameObject goldContainer;
    public GameObject furContainer;
    public GameObject woodContainer;

    private Ware _prevWares;

    void OnEnable() {
      Town.Changed += OnTownChanged;
    }

    void OnDisable() {
      Town.Changed -= OnTownChanged;
    }

    void OnTownChanged() {
      var mt = Models.town;
      cattle.text = Utilities.ShortNum(mt.wares.cattle);
      // A label turns red once its resource reaches or exceeds the storage cap, for example cattle
      // at 500 of 500.
      cattle.color = mt.wares.cattle < mt.maxWares.cattle ? Color.white : Color.red;
      cattleContainer.SetActive(Models.map.transports.ContainsKey("cattle"));

      gold.text = Utilities.ShortNum(mt.wares.gold);
      gold.color = mt.wares.gold < mt.maxWares.gold ? Color.white : Color.red;
      goldContainer.SetActive(Models.map.transports.ContainsKey("gold"));

      fur.text = Utilities.ShortNum(mt.wares.fur);
      fur.color = mt.wares.fur < mt.maxWares.fur ? Color.white : Color.red;
      furContainer.SetActive(Models.map.transports.ContainsKey("fur"));

      wood.text = Utilities.ShortNum(mt.wares.wood);
      wood.color = mt.wares.wood < mt.maxWares.wood ? Color.white : Color.red;
      woodContainer.SetActive(Models.map.transports.ContainsKey("wood"));

      // The first change only stores the snapshot. Later changes animate only if the wares object
      // itself was replaced.
      if (_prevWares != null && !ReferenceEquals(mt.wares, _prevWares)) {
        AnimateWares(mt.wares - _prevWares);
      }
      _prevWares = mt.wares;
    }

    void AnimateWares(Ware ware) {
      // Each resource is checked on its own, and only zero or negative differences are forwarded.
      // AnimateResourceFlyer drops zero, so only losses flash.
      if (ware.cattle <= 0) {
        AnimateResourceFlyer(cattleFlyer, ware.cattle);
      }
      if (ware.fur <= 0) {
        AnimateResourceFlyer(furFlyer, ware.fur);
      }
      if (ware.wood <= 0) {
        AnimateResourceFlyer(woodFlyer, ware.wood);
      }
      if (ware.gold <= 0) {
        AnimateResourceFlyer(goldFlyer, ware.gold);
      }
    }

    public void OnOpenOutpostPageClick(string type) {
      Sound.BUTTON.Play();
      // The type is passed to the page through the Show callback.
      Fullscreen.Show<OutpostsPageController>(p => { p.SetType(type); });
    }

    public void OnShowFirstOutpostClick() {
      Sound.BUTTON.Play();
      Fullscreen.Show<OutpostsPageController>();
    }
  }
}
