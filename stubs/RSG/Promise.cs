// Small replacement for the RSG promise library, written from the game's calls; not the library itself.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace RSG
{
    /// <summary>
    /// RSG's IPromise also has Catch, Finally and more Then overloads; this one has only these
    /// three members.
    /// </summary>
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Then(Func<IPromise> onResolved);
        void Done();
    }

    public class Promise : IPromise
    {
        private enum State { Pending, Resolved, Rejected }

        private State _state = State.Pending;
        private Exception _error;
        private readonly List<Action> _resolved = new List<Action>();
        private readonly List<Action<Exception>> _rejected = new List<Action<Exception>>();

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        /// <summary>Settles as the first of the given promises settles.</summary>
        public static IPromise Race(params IPromise[] promises)
        {
            var race = new Promise();
            foreach (var p in promises)
            {
                ((Promise) p).Subscribe(() => { if (race._state == State.Pending) race.Resolve(); },
                    e => { if (race._state == State.Pending) race.Reject(e); });
            }
            return race;
        }

        public void Resolve()
        {
            // RSG throws its own PromiseStateException when a settled promise is resolved or
            // rejected again, not InvalidOperationException.
            if (_state != State.Pending)
                throw new InvalidOperationException("promise already settled");
            _state = State.Resolved;
            var handlers = _resolved.ToArray();
            _resolved.Clear();
            _rejected.Clear();
            foreach (var h in handlers) h();
        }

        public void Reject(Exception error)
        {
            if (_state != State.Pending)
                throw new InvalidOperationException("promise already settled");
            _state = State.Rejected;
            _error = error;
            var handlers = _rejected.ToArray();
            _resolved.Clear();
            _rejected.Clear();
            foreach (var h in handlers) h(error);
        }

        private void Subscribe(Action onResolved, Action<Exception> onRejected)
        {
            if (_state == State.Resolved) onResolved();
            else if (_state == State.Rejected) onRejected(_error);
            else
            {
                _resolved.Add(onResolved);
                _rejected.Add(onRejected);
            }
        }

        public IPromise Then(Action onResolved)
        {
            return Then(() => { onResolved(); return Resolved(); });
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var next = new Promise();
            Subscribe(() =>
            {
                IPromise inner;
                try { inner = onResolved(); }
                catch (Exception e) { next.Reject(e); return; }
                ((Promise) inner).Subscribe(next.Resolve, next.Reject);
            }, next.Reject);
            return next;
        }

        /// <summary>
        /// Ends the chain; a cancellation that reaches it goes no further, any other rejection is
        /// thrown as unhandled to the code that settled the promise (or to the caller, if settled).
        /// </summary>
        public void Done()
        {
            // RSG's Done passes an unhandled rejection to its static UnhandledException event
            // rather than throwing it.
            Subscribe(() => { }, e =>
            {
                if (!(e is PromiseCancelledException))
                    ExceptionDispatchInfo.Capture(e).Throw();
            });
        }
    }
}
