/*
 * Drives one building card on the build page: the building's image, name and level, a
 * type-specific progress bar, and an upgrade area that depends on its state. Init subscribes to
 * Town.Changed, and to Wares.Changed for production buildings, then renders once. DeInit must be
 * called to unsubscribe and to drop the countdown timer. Each town change re-reads the building
 * from Models.town by type and calls Refresh, which hides every pane and then shows the lock,
 * requirements, max-level, in-progress countdown or upgrade button according to Town.MayUpgrade.
 * Ware changes only redraw the progress bar.
 */
using Constants = drataVio.models.Constants;
using System;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class BuildItem : MonoBehaviour
    {
        public Text titleText;
        public Image image;
        public Image icon;
        public Slider additional;
        public Text additionalInfo;
        public Text levelText;
        public Transform upgradeImage;
        public Text upgradeText;
        public Text countdown;
        public GameObject costsContainer;
        public UpgradeResource money;
        public UpgradeResource time;
        public UpgradeButton2 btnUpgrade;
        public Text requirementText;
        public Material materialWhenDisabled;
        public GameObject lockPane;

        /// <summary>
        /// Progress bar fill colour in the normal state; _warningColor below replaces it when the
        /// bar's condition flags a warning.
        /// </summary>
        private static readonly Color _defaultColor = new Color32(0x01, 0xAD, 0xEF, 0xff);
        private static readonly Color _warningColor = new Color32(0xC3, 0x5F, 0x5F, 0xFF);

        /// <summary>
        /// Current building snapshot; it is replaced from Models.town on every town change.
        /// </summary>
        private Town.Building _model;
        /// <summary>
        /// True for production buildings, whose bar depends on ware counts; it decides whether
        /// Wares.Changed is subscribed, so DeInit uses it to unsubscribe the same handler.
        /// </summary>
        private bool _hasBuildingWares;
        /// <summary>
        /// Pending upgrade entry, set only in the Upgrading state and read by OnSecondTick for the
        /// start and end times.
        /// </summary>
        private Town.NextEntry _nextBuilding;
        /// <summary>
        /// Countdown timer registered while upgrading; it is deregistered on every Refresh and in
        /// DeInit, so at most one is live per card.
        /// </summary>
        private TimerController.Timer _timer;

        /// <summary>
        /// True only during Init; both handlers return early while it is set, leaving the first
        /// render to the Refresh call at the end of Init.
        /// </summary>
        private bool _initializing;

        /// <summary>
        /// Must be paired with DeInit: calling Init twice without it adds the event handlers twice,
        /// and each event then refreshes twice.
        /// </summary>
        public void Init(Town.Building model)
        {
            _model = model;
            _initializing = true;
            Town.Changed += OnTownChanged;

            // This list must match the production cases in SetAdditionalInfo, because
            // OnWaresChanged only redraws the bar.
            switch (model.type)
            {
                case "bakery":
                case "tailor":
                case "drugstore":
                case "railway":
                case "armsdealer":
                case "barbershop":
                case "shoemaker":
                case "butcher":
                case "housing":
                    _hasBuildingWares = true;
                    break;
                default:
                    _hasBuildingWares = false;
                    break;
            }
            if (_hasBuildingWares)
            {
                Wares.Changed += OnWaresChanged;
            }

            _initializing = false;
            Refresh();
        }

        public void DeInit()
        {
            Town.Changed -= OnTownChanged;
            if (_hasBuildingWares)
            {
                Wares.Changed -= OnWaresChanged;
            }

            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        /// <summary>
        /// Throws if the event fires before Init has set a model.
        /// </summary>
        private void OnTownChanged()
        {
            if (_model == null)
            {
                throw new InvalidOperationException("_model not set");
            }
            if (_initializing)
            {
                return;
            }

            // Re-reads the building by type, so the card shows the latest level and state rather
            // than the snapshot passed to Init.
            _model = Models.town.buildings[_model.type];
            Refresh();
        }

        private void OnWaresChanged()
        {
            if (_model == null)
            {
                throw new InvalidOperationException("_model not set");
            }
            if (!_hasBuildingWares)
            {
                throw new InvalidOperationException("_hasBuildingWares not set");
            }
            if (_initializing)
            {
                return;
            }

            SetAdditionalInfo();
        }

        /// <summary>
        /// Rebuilds the whole card. Every optional pane is hidden first, so each state only
        /// switches on what it needs.
        /// </summary>
        private void Refresh()
        {
            // cleanup timer
            if (_timer != null)
            {
                // Dropping the old timer first stops a finished or cancelled upgrade from ticking
                // into the new state.
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }

            // load base data
            var con = _model.GetCon();
            image.sprite = con.image;
            // Materials are reset because the Outpost and Requirements states grey out both
            // images, and any later state must undo that.
            image.material = null;
            icon.sprite = con.icon;
            icon.material = null;
            titleText.text = _model.GetName();
            // For example, level 3 of 10 gives the translated word for level, then "3", then " |
            // 10" coloured grey.
            levelText.text = Models.i18n.Get("level") + " " + _model.level + (" | " + con.maxLevel).Color("#878787");
            SetAdditionalInfo();

            // reset panes
            lockPane.SetActive(false);
            requirementText.SetActive(false);
            btnUpgrade.SetActive(false);
            costsContainer.SetActive(false);
            upgradeImage.SetActive(false);
            upgradeText.SetActive(false);
            countdown.SetActive(false);

            // build
            var fail = Models.town.MayUpgrade(_model);
            switch (fail)
            {
                // Outpost-locked: hides the bar and shows the lock pane, whose click opens the
                // outposts page.
                case Town.FailureReason.Outpost:
                    additional.SetActive(false);
                    lockPane.SetActive(true);
                    image.material = materialWhenDisabled;
                    icon.material = materialWhenDisabled;
                    break;

                // Requirements not met: costs are still shown, but the images are greyed and the
                // requirement text explains what is missing.
                case Town.FailureReason.Requirements:
                    ShowCosts();
                    image.material = materialWhenDisabled;
                    icon.material = materialWhenDisabled;
                    requirementText.text = Models.town.GetRequirementText(_model);
                    requirementText.SetActive(true);
                    break;

                case Town.FailureReason.MaxLevel:
                    requirementText.text = Models.i18n.Get("maxLevelReached");
                    requirementText.SetActive(true);
                    break;

                // Already upgrading: the button becomes a coin-styled complete action, and the
                // countdown is drawn at once and then every second until dtEnd.
                case Town.FailureReason.Upgrading:
                    _nextBuilding = _model.GetNext();
                    btnUpgrade.SetStyle(UpgradeButton2.Style.COINS);
                    btnUpgrade.SetLabel(Models.i18n.Get("building.complete"));
                    btnUpgrade.SetActive(true);
                    var remaining = (_nextBuilding.dtEnd - App.ServerNow).TotalSeconds;
                    // Called once up front so the percent and remaining time appear without
                    // waiting for the first timer tick.
                    OnSecondTick(remaining);
                    _timer = TimerController.RegisterTimer(_nextBuilding.dtEnd, OnSecondTick, 1);
                    upgradeImage.SetActive(true);
                    upgradeText.SetActive(true);
                    countdown.SetActive(true);
                    break;

                case Town.FailureReason.None:
                    ShowCosts();
                    btnUpgrade.SetStyle(UpgradeButton2.Style.DEFAULT);
                    btnUpgrade.SetLabel(Models.i18n.Get("building.upgrade"));
                    btnUpgrade.SetActive(true);
                    break;
            }
        }

        private void ShowCosts()
        {
            money.SetValues(_model.upgradeCosts.money, Models.town.wares.money);
            time.SetBuildingTime(_model.upgradeDuration);
            costsContainer.SetActive(true);
        }

        /// <summary>
        /// For example, a 100 s upgrade with 25 s remaining gives 1 - 25/100 = 0.75, which P0
        /// formats as 75 percent.
        /// </summary>
        private void OnSecondTick(double remaining)
        {
            var totalTime = (_nextBuilding.dtEnd - _nextBuilding.dtStart).TotalSeconds;
            var percentDone = 1 - remaining / totalTime;
            // we don't want to set text every second
            var newPercent = percentDone.ToString("P0");
            if (newPercent != upgradeText.text)
            {
                upgradeText.text = newPercent;
            }

            var newRemaining = Utilities.FormatTime(remaining);
            if (newRemaining != countdown.text)
            {
                countdown.text = newRemaining;
            }
        }

        /// <summary>
        /// Chooses the progress bar by building type; types not listed get no bar.
        /// </summary>
        private void SetAdditionalInfo()
        {
            switch (_model.type)
            {
                case "barracks":
                    SetBattleUnitAdditional();
                    break;
                case "defense":
                    SetDefenseUnitAdditional();
                    break;
                case "shootingrange":
                    SetShootingRangeAdditional();
                    break;
                case "doc":
                    SetWallAdditional();
                    break;
                case "energy":
                    SetEnergyAdditional();
                    break;
                case "moneyDepot":
                case "cattle":
                case "gold":
                case "fur":
                case "wood":
                    SetStorageAdditional();
                    break;
                case "bakery":
                case "tailor":
                case "drugstore":
                case "railway":
                case "armsdealer":
                case "barbershop":
                case "shoemaker":
                case "butcher":
                case "housing":
                    SetProductionAdditional();
                    break;
                default:
                    additional.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Shared bar setter. The bar stays hidden for level-0 buildings, even though max, value
        /// and text are still written.
        /// </summary>
        private void SetAdditional(int current, int max, string text, bool isWarning)
        {
            additional.SetActive(_model.level > 0);
            additional.maxValue = max;
            additional.value = current;
            additionalInfo.text = text;
            additional.fillRect.GetComponent<Image>().color = isWarning ? _warningColor : _defaultColor;
        }

        private void SetBattleUnitAdditional()
        {
            // The bar turns to the warning colour while units can still be recruited, not when the
            // barracks is full.
            var units = UnitClass.BATTLE.GetUnitCount();
            var maxUnits = UnitClass.BATTLE.GetMaxUnitCount();
            var text = units.ToString("N0") + " | " + maxUnits.ToString("N0");
            SetAdditional(units, maxUnits, text, UnitClass.BATTLE.GetRecruitableUnitCount() > 0);
        }

        private void SetDefenseUnitAdditional()
        {
            // Passes the max defense count as both value and max, so the bar is full whenever that
            // count is positive.
            var units = UnitClass.DEFENSE.GetMaxUnitCount();
            SetAdditional(units, units, units.ToString("N0"), false);
        }

        private void SetShootingRangeAdditional()
        {
            var used = Models.town.trainingPointsSpent;
            var total = Models.town.trainingPointsTotal;
            var text = used + " | " + total;
            // Warns while training points remain unspent: 3 | 5 is a warning and 5 | 5 is not.
            SetAdditional(used, total, text, used < total);
        }

        private void SetWallAdditional()
        {
            // The value is the primary effect rounded to an integer, with the wall's max level as
            // the maximum. For example, an effect of 15.6 shows "+15.6%" and sets the value to 16.
            var percent = _model.primaryEffect;
            var max = Models.con.buildings["doc"].maxLevel;
            var text = "+" + percent + "%";
            SetAdditional(Mathf.RoundToInt(percent), max, text, false);
        }

        private void SetEnergyAdditional()
        {
            // The energy level is a fraction. For example, 0.85 gives a value of 85 out of 100,
            // the text 85 percent and the warning colour, because it is below 0.9.
            var level = Models.town.GetEnergyLevel();
            var text = level.ToString("P0");
            SetAdditional(Mathf.RoundToInt(level * 100), 100, text, level < 0.9);
        }

        private void SetStorageAdditional()
        {
            // Looks up which ware this storage building holds, then compares the town's current
            // amount with its cap; a full store is the warning case.
            var ware = Models.con.buildings[_model.type].resource;
            var current = Models.town.wares[ware];
            var max = Models.town.maxWares[ware];
            var text = current.ToString("N0") + " | " + max.ToString("N0");
            SetAdditional(current, max, text, current >= max);
        }

        private void SetProductionAdditional()
        {
            var current = _model.wares;
            // An empty production building hides its bar instead of showing 0 | max.
            if (current <= 0)
            {
                additional.SetActive(false);
                return;
            }
            var max = _model.maxWares;
            var text = current.ToString("N0") + " | " + max.ToString("N0");
            SetAdditional(current, max, text, current >= max);
        }

        /// <summary>
        /// Only reachable in the Outpost state, where the lock pane is visible. It slides the build
        /// overlay out before opening the outposts page for the mapped ware type; a null mapping
        /// does nothing.
        /// </summary>
        public void OnLockPaneClick()
        {
            // outpost
            var wareType = Constants.Outpost.SHOP_TO_WARETYPE[_model.type];
            if (wareType != null)
            {
                scene.ui.UiController.overlay.build.SlideOut();
                Fullscreen.Show<OutpostsPageController>(p => p.SetType(wareType));
            }
        }

        /// <summary>
        /// Both upgrade and complete route here; BuildingHelper decides between finishing, buying
        /// and starting.
        /// </summary>
        public void OnUpgradeButtonClick()
        {
            BuildingHelper.HandleUpgrade(btnUpgrade, _model);
        }
    }
}
