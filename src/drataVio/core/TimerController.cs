using System;
using System.Collections.Generic;

namespace drataVio.core
{
    /// <summary>
    /// Countdowns against the server time; App calls Update each frame.
    /// </summary>
    public static class TimerController
    {
        public class Timer
        {
            public readonly DateTime end;
            internal readonly Action<double> onTick;
            internal readonly int intervalSeconds;
            internal DateTime nextTick;

            internal Timer(DateTime end, Action<double> onTick, int intervalSeconds)
            {
                this.end = end;
                this.onTick = onTick;
                this.intervalSeconds = intervalSeconds;
            }
        }

        private static readonly List<Timer> _timers = new List<Timer>();

        /// <summary>
        /// onTick gets the remaining seconds every intervalSeconds, the first time one interval
        /// after now, and a last time with 0 at the end, after which the timer is dropped.
        /// </summary>
        public static Timer RegisterTimer(DateTime end, Action<double> onTick, int intervalSeconds)
        {
            var timer = new Timer(end, onTick, intervalSeconds);
            timer.nextTick = App.ServerNow.AddSeconds(intervalSeconds);
            _timers.Add(timer);
            return timer;
        }

        public static void DeregisterTimer(Timer timer)
        {
            _timers.Remove(timer);
        }

        public static void Update()
        {
            var now = App.ServerNow;
            // A copy, so that a tick handler may register or deregister timers.
            foreach (var timer in _timers.ToArray())
            {
                if (!_timers.Contains(timer) || (now < timer.nextTick && now < timer.end))
                    continue;

                var remaining = Math.Max(0, (timer.end - now).TotalSeconds);
                if (remaining <= 0)
                    _timers.Remove(timer);
                else
                    timer.nextTick = now.AddSeconds(timer.intervalSeconds);
                timer.onTick(remaining);
            }
        }
    }
}
