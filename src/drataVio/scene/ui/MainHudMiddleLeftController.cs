/*
 * Click handlers for the middle-left HUD panel. Each plays the button sound, then opens one
 * screen: the recruit window, the defense view, or the group, quests or training page.
 */
using scene.audio;
using scene.ui;

using prefabs;
using prefabs.group;


namespace drataVio.scene.ui {
  public class MainHudMiddleLeftController : UnityEngine.MonoBehaviour {
    public void OnUnitsClick() {
      Sound.BUTTON.Play();
      Window.Show<RecruitUnitsPage>();
    }

    public void OnDefenseClick() {
      Sound.BUTTON.Play();
      UiController.headUpDisplay.ShowDefense();
    }

    public void OnGroupClick() {
      Sound.BUTTON.Play();
      Fullscreen.Show<GroupPageController>();
    }

    public void OnQuestsClick() {
      Sound.BUTTON.Play();
      Fullscreen.Show<Quests>();
    }

    public void OnTrainingClick() {
      Sound.BUTTON.Play();
      Fullscreen.Show<Training>();
    }
  }
}
