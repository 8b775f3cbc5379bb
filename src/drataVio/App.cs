using System;
using battle;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.scene;
using drataVio.town;
using prefabs.specialEvents;
using RSG;
using scene.audio;
using scene.transitions;
using UnityEngine;

namespace drataVio
{
    /// <summary>
    /// The game's start: loads every model from the server, then shows the town (inactive until
    /// then) with the main HUD.
    /// </summary>
    public class App : MonoBehaviour
    {
        /// <summary>
        /// The server's time: the last time it told plus the game time since.
        /// </summary>
        public static DateTime ServerNow
        {
            get { return _serverTime.AddSeconds(Time.time - _serverTimeAt); }
        }

        public static IPromiseTimer promiseTimer { get; private set; }

        public TownController town;
        public SpecialEvents specialEvents;
        public AudioSource audioSource;

        private static DateTime _serverTime = DateTime.UtcNow;
        private static float _serverTimeAt;

        private void Awake()
        {
            promiseTimer = new PromiseTimer();
            SetServerTime(DateTime.UtcNow);
            // A new scene starts in no view state.
            Transitions.current = null;
            Controllers.town = town;
            Controllers.specialEvents = specialEvents;
            Sound.source = audioSource;
            Models.AddListener(Models.Types.user | Models.Types.town, InstantRecruit.Refresh);
        }

        private void Start()
        {
            new GetModels().Run(result =>
            {
                SetServerTime(result.serverTime);
                town.SetActive(true);
                Transitions.PanTo(new TownController.DefaultState());
            });
        }

        private void Update()
        {
            promiseTimer.Update(Time.deltaTime);
            TimerController.Update();
        }

        private static void SetServerTime(DateTime now)
        {
            _serverTime = now;
            _serverTimeAt = Time.time;
        }
    }
}
