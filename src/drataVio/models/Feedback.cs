using System.Collections.Generic;
using drataVio.tutorial;

namespace drataVio.models
{
    /// <summary>
    /// Tutorial hints, each shown once: at once when no dialog is open, else at the next Show.
    /// </summary>
    public static class Feedback
    {
        private static readonly List<TutorialStep> _pending = new List<TutorialStep>();

        public static TutorialStep AddTutorialStep(TutorialStep step)
        {
            if (!step.seen && !_pending.Contains(step))
            {
                _pending.Add(step);
            }
            return step;
        }

        /// <summary>
        /// Shows the first hint that waits.
        /// </summary>
        public static void Show()
        {
            if (_pending.Count > 0)
            {
                _pending[0].MaybeShowTutorial();
            }
        }

        internal static void Shown(TutorialStep step)
        {
            _pending.Remove(step);
        }
    }
}
