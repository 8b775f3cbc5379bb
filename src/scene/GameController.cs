/*
 * Flips between town and map. From the map it shows the town and pans to the town's default state.
 * From the town it leaves the current view state, hides the town and shows the map with the main
 * HUD and a button back to town.
 */
using drataVio.scene;
using drataVio.scene.ui;
using drataVio.town;
using prefabs;
using scene.transitions;
using scene.ui;
using UnityEngine;

namespace scene
{
    /// <summary>
    /// Switches between the town and the map.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        public static GameController instance { get; private set; }

        public GameObject map;

        private void Awake()
        {
            instance = this;
        }

        public void ToggleMap()
        {
            if (map.activeSelf)
            {
                map.SetActive(false);
                Controllers.town.SetActive(true);
                Transitions.PanTo(new TownController.DefaultState());
            }
            else
            {
                // Leaving runs while the town is still active.
                Transitions.Leave();
                Controllers.town.SetActive(false);
                map.SetActive(true);
                UiController.headUpDisplay.Show(HUDView.MAIN);
                UiController.headUpDisplay.SetToggleMapButton(ToggleMapButtonTarget.TOWN);
            }
        }

        public void ShowPvPDetails()
        {
            Fullscreen.Show<PvpPage>();
        }
    }
}
