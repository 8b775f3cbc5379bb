/*
 * Context menu for a selected town building. It shows the building's name and level, dims the info
 * button unless the building can be upgraded or is upgrading, and shows only the action button
 * that fits the building type. While enabled, it redraws for the last shown type on every town
 * change. Each button opens the matching page, window or camera pan.
 */
using Constants = drataVio.models.Constants;
using System.Linq;
using drataVio;
using drataVio.models;
using drataVio.models.types;
using drataVio.tutorial;
using drataVio.town;
using prefabs.group;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class BuildingMenu : MonoBehaviour
    {
        public Text _textTitle;
        public Button _btnInfo;
        public Button _btnBarracks;
        public Button _btnDefense;
        public Button _btnTraining;
        public Button _btnOutpost;
        public Button _btnGroup;

        private string _type;

        /// <summary>
        /// Show activates the GameObject, which subscribes here; a hidden menu does not redraw on
        /// town changes.
        /// </summary>
        private void OnEnable()
        {
            Town.Changed += OnTownChanged;
        }

        private void OnDisable()
        {
            Town.Changed -= OnTownChanged;
        }

        private void OnTownChanged()
        {
            if (_type != null)
            {
                Show(_type);
            }
        }

        public void Show(string type)
        {
            _type = type;

            // Opening the telegraph queues a tutorial step before the menu appears.
            if (_type == "telegraph")
            {
                Feedback.AddTutorialStep(Tutorial.GroupNoTelegraphStep()).MaybeShowTutorial();
            }

            gameObject.SetActive(true);
            var model = Models.town.buildings[type];
            _textTitle.text = model.GetName() + " (" + Models.i18n.Get("level") + " " + model.level + ")";
            var infoColor = _btnInfo.image.color;
            var fail = Models.town.MayUpgrade(model);
            // The info button is at full opacity when MayUpgrade reports None or Upgrading, and at
            // half opacity for any other result.
            infoColor.a = fail == Town.FailureReason.None || fail == Town.FailureReason.Upgrading
                ? 1f
                : 0.5f;
            _btnInfo.image.color = infoColor;
            _btnBarracks.SetActive(_type == "barracks");
            _btnDefense.SetActive(_type == "defense");
            _btnTraining.SetActive(_type == "shootingrange");
            // The outpost button appears for building types listed among the illegal ware types.
            _btnOutpost.SetActive(WareTypes.ILLEGAL.Contains(_type));
            _btnGroup.SetActive(_type == "telegraph");
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnBuildingInfoClick()
        {
            Window.Show<BuildingUpgradePage>(p => p.SetType(_type));
        }

        public void OnGroupClick()
        {
            Fullscreen.Show<GroupPageController>();
        }

        public void OnBarracksClick()
        {
            Window.Show<RecruitUnitsPage>();
        }

        public void OnDefenseClick()
        {
            scene.audio.Sound.WINDOW_OPEN.Play();
            scene.transitions.Transitions.PanTo(
                new TownController.BattleDefenseState());
        }

        public void OnTrainingClick()
        {
            Fullscreen.Show<Training>();
        }

        public void OnOutpostClick()
        {
            // A null mapped ware type leaves the click without effect.
            var wareType = Constants.Outpost.SHOP_TO_WARETYPE[_type];
            if (wareType != null)
            {
                Fullscreen.Show<OutpostsPageController>(p => p.SetType(wareType));
            }
        }
    }
}
