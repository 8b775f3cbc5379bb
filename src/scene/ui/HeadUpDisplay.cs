using drataVio.scene.ui;
using drataVio.town;
using scene.transitions;
using UnityEngine;

namespace scene.ui
{
    /// <summary>
    /// The HUD as the views ask for it: the main HUD's parts per view, the building menu and the
    /// map toggle.
    /// </summary>
    public class HeadUpDisplay : MonoBehaviour
    {
        public MainHUD main;

        public HUDView view { get; private set; }

        /// <summary>
        /// The main view shows the standard parts; the battle and visit views hide them all.
        /// </summary>
        public void Show(HUDView view)
        {
            this.view = view;
            main.Show(view == HUDView.MAIN ? MainHUD.STANDARD_VIEW : HUDPart.NONE);
        }

        public void ShowBuildingMenu(string type)
        {
            main.Show(main.current | HUDPart.BUILDING_MENU);
            main.buildingMenu.Show(type);
        }

        public void HideBuildingMenu()
        {
            main.Show(main.current & ~HUDPart.BUILDING_MENU);
        }

        public void SetToggleMapButton(ToggleMapButtonTarget target)
        {
            main.bottomRight.SetToggleMapButtonImage(target);
        }

        public void ShowDefense()
        {
            Transitions.PanTo(new TownController.BattleDefenseState());
        }
    }
}
