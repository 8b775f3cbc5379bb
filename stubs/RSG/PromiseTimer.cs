// Small replacement for the RSG promise library, written from the game's calls; not the library itself.
using System;
using System.Collections.Generic;

namespace RSG
{
    /// <summary>
    /// RSG's TimeData also holds deltaTime and elapsedUpdates; this one carries only elapsedTime,
    /// so predicates here can read nothing else.
    /// </summary>
    public struct TimeData
    {
        /// <summary>Seconds since the wait began.</summary>
        public float elapsedTime;
    }

    public class PromiseCancelledException : Exception
    {
        public PromiseCancelledException() : base("promise cancelled") { }
    }

    public interface IPromiseTimer
    {
        IPromise WaitFor(float seconds);
        IPromise WaitUntil(Func<TimeData, bool> predicate);
        IPromise WaitWhile(Func<TimeData, bool> predicate);
        void Update(float deltaTime);
        bool Cancel(IPromise promise);
    }

    public class PromiseTimer : IPromiseTimer
    {
        private sealed class Wait
        {
            public Promise promise;
            public Func<TimeData, bool> predicate;
            public float startTime;
        }

        private readonly List<Wait> _waits = new List<Wait>();
        private float _time;

        public IPromise WaitFor(float seconds)
        {
            return WaitUntil(t => t.elapsedTime >= seconds);
        }

        public IPromise WaitWhile(Func<TimeData, bool> predicate)
        {
            return WaitUntil(t => !predicate(t));
        }

        public IPromise WaitUntil(Func<TimeData, bool> predicate)
        {
            var wait = new Wait { promise = new Promise(), predicate = predicate, startTime = _time };
            _waits.Add(wait);
            return wait.promise;
        }

        public bool Cancel(IPromise promise)
        {
            var wait = _waits.Find(w => w.promise == promise);
            if (wait == null)
                return false;
            _waits.Remove(wait);
            wait.promise.Reject(new PromiseCancelledException());
            return true;
        }

        public void Update(float deltaTime)
        {
            _time += deltaTime;
            foreach (var wait in _waits.ToArray())
            {
                if (!_waits.Contains(wait))
                    continue;
                var data = new TimeData { elapsedTime = _time - wait.startTime };
                bool done;
                try { done = wait.predicate(data); }
                catch (Exception e) { _waits.Remove(wait); wait.promise.Reject(e); continue; }
                if (done)
                {
                    _waits.Remove(wait);
                    wait.promise.Resolve();
                }
            }
        }
    }
}
