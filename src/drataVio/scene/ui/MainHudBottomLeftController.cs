/*
 * Click handlers for the bottom-left HUD panel. Each plays the button sound, then opens either the
 * build overlay or the next-list window.
 */
using drataVio.core;

using scene.audio;
using scene.ui;

using prefabs;


namespace drataVio.scene.ui {
  public class MainHudBottomLeftController : UnityEngine.MonoBehaviour {
    public void OnShowBuildMenuClick() {
      Sound.BUTTON.Play();
      UiController.overlay.build.SetActive();
    }

    public void OnShowNextListClick() {
      Sound.BUTTON.Play();
      Window.Show<NextListPage>();
    }
  }
}
