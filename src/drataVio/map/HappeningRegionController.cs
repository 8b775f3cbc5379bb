/*
 * Keeps one map region's colour, icon and countdown text in step with the current happening in
 * Models.all.happening, and sends clicks on the region to the page that fits its phase. While the
 * component is enabled, each change notification for All calls Refresh. Refresh checks the phase
 * and applies one of four DisplayMode presets. During warmup and active phases it also registers a
 * timer that rewrites the countdown until dtEnd. The _timer handle is shared by Refresh and
 * OnDisable, and each of them deregisters it before dropping it.
 */
using drataVio.models;
using drataVio.core;
using prefabs;
using prefabs.rankings;
using UnityEngine;
using UnityEngine.UI;

namespace drataVio.map
{
    public class HappeningRegionController : ARegionController
    {
        public GameObject icon;
        public Text countdown;
        
        /// <summary>
        /// Handle of the running countdown timer, or null when none is registered; at most one is
        /// kept at a time.
        /// </summary>
        private TimerController.Timer _timer;

        /// <summary>
        /// Subscribing only while enabled keeps a disabled region from being refreshed and from
        /// piling up handlers across enable cycles. Disabling also drops the countdown timer;
        /// subscribing again refreshes the region, which registers it anew.
        /// </summary>
        private void OnEnable()
        {
            ChangeEventSource<All>.Changed += OnAllChanged;
        }

        private void OnDisable()
        {
            ChangeEventSource<All>.Changed -= OnAllChanged;
            TimerController.DeregisterTimer(_timer);
            _timer = null;
        }

        private void OnAllChanged()
        {
            Refresh(Models.all.happening);
        }

        /// <summary>
        /// The checks run in a fixed order: null, warmup, active, cooldown. A happening that
        /// matches none of the three phases falls through to DEFAULT, the same as null.
        /// </summary>
        private void Refresh(All.Happening happening)
        {
            // Drops the old timer first, so a refresh during warmup or active doesn't leave a
            // second callback writing to the same text.
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }

            if (happening == null)
            {
                SetDisplayMode(DisplayMode.DEFAULT);
                return;    
            }
            
            if (happening.IsWarmup())
            {
                // Writes the text at once instead of waiting for the first tick; with dtEnd 90
                // seconds after App.ServerNow this formats 90.
                UpdateCountdown((happening.dtEnd - App.ServerNow).TotalSeconds);
                _timer = TimerController.RegisterTimer(happening.dtEnd, UpdateCountdown, 1);
                SetDisplayMode(DisplayMode.WARMUP);
                return;
            }
            
            if (happening.IsActive())
            {
                UpdateCountdown((happening.dtEnd - App.ServerNow).TotalSeconds);
                _timer = TimerController.RegisterTimer(happening.dtEnd, UpdateCountdown, 1);
                SetDisplayMode(DisplayMode.ACTIVE);
                return;
            }

            if (happening.IsCooldown())
            {
                SetDisplayMode(DisplayMode.COOLDOWN);
                return;
            }
            
            SetDisplayMode(DisplayMode.DEFAULT);
        }

        /// <summary>
        /// Preset look for each phase. Unset flags stay false, so DEFAULT shows neither icon nor
        /// countdown, and COOLDOWN shows the icon but no countdown. The private setters mean the
        /// values can only be set in these initializers.
        /// </summary>
        private class DisplayMode
        {
            public Color color { get; private set; }
            public bool hasIcon { get; private set; }
            public bool hasCountdown { get; private set; }

            public static DisplayMode DEFAULT = new DisplayMode
            {
                color = MapColors.happeningDefault,
            };

            public static DisplayMode WARMUP  = new DisplayMode
            {
                color = MapColors.happeningWarmup,
                hasIcon = true,
                hasCountdown = true
            };

            public static DisplayMode ACTIVE = new DisplayMode
            {
                color = MapColors.happeningActive,
                hasIcon = true,
                hasCountdown = true
            };

            public static DisplayMode COOLDOWN = new DisplayMode
            {
                color = MapColors.happeningCooldown,
                hasIcon = true
            };
        }

        /// <summary>
        /// region comes from ARegionController; colour, icon and countdown are switched together,
        /// so every mode sets all three.
        /// </summary>
        private void SetDisplayMode(DisplayMode mode)
        {
            region.SetColor(mode.color);
            icon.SetActive(mode.hasIcon);
            countdown.SetActive(mode.hasCountdown);
        }

        private void UpdateCountdown(double remaining)
        {
            countdown.text = Utilities.FormatTime(remaining);
        }
        
        /// <summary>
        /// Quest progress is reported before the null check, so a click counts even when no
        /// happening exists.
        /// </summary>
        public void HandleClick()
        {
            var happening = Models.all.happening;
            Models.user.HandleClientQuestProgress(User.UserQuest.QuestObjective.ClientObjective.TEXAS);

            if (happening == null)
            {
                // Just so happens we missed the announce time
                Dialog.Ok(Models.i18n.Get("happening.inactive.title"), Models.i18n.Get("happening.inactive.text"));
                return;
            }
            
            if (happening.IsWarmup())
            {
                Window.Show<HappeningWarmupPage>();
                return;
            }

            // Active and cooldown both open the same ranking view; any other state opens nothing.
            if (happening.IsActive())
            {
                Fullscreen.Show<RankingPageController>(p => p.ShowHappening(models.types.Ranking.Happening));
                return;
            }

            if (happening.IsCooldown())
            {
                Fullscreen.Show<RankingPageController>(p => p.ShowHappening(models.types.Ranking.Happening));  
            }
        }
    }
}
