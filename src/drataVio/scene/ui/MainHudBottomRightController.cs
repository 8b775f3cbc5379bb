/*
 * Click handlers for the bottom-right HUD panel, which open the main menu, the PvP details or the
 * shop, or toggle the map. A setter also swaps the map button's sprite.
 */
using scene;
using scene.audio;

using UnityEngine;
using UnityEngine.UI;

using prefabs;
using prefabs.menu;


namespace drataVio.scene.ui {
  public class MainHudBottomRightController : MonoBehaviour {
    public Sprite mapSprite;
    public Sprite townSprite;

    public Image toggleMapButtonImage;

    public void OnShowMainMenuClick() {
      Sound.BUTTON.Play();
      Fullscreen.Show<MenuPage>();
    }

    public void OnOpenPvpClick() {
      Sound.BUTTON.Play();
      GameController.instance.ShowPvPDetails();
    }

    public void OnOpenShopClick() {
      Sound.BUTTON.Play();
      Fullscreen.Show<Shop>(p => { p.ShowCurrent(); });
    }

    public void OnToggleMapClick() {
      GameController.instance.ToggleMap();
    }

    /// <summary>
    /// Shows townSprite when target is TOWN and mapSprite for any other value.
    /// </summary>
    public void SetToggleMapButtonImage(ToggleMapButtonTarget target) {
      toggleMapButtonImage.sprite = target == ToggleMapButtonTarget.TOWN ? townSprite : mapSprite;
    }
  }
}
