/*
 * Keeps one TutorialStep object per hint, so that Feedback finds a queued step again by reference;
 * a step shows once, marking itself seen in PlayerPrefs and leaving Feedback's queue just before
 * its dialog opens.
 */
using drataVio.models;
using UnityEngine;

namespace drataVio.tutorial
{
    public static class Tutorial
    {
        private static readonly TutorialStep
            GROUP_NO_TELEGRAPH = new TutorialStep("groupNoTelegraph"),
            PROFILE = new TutorialStep("profile"),
            AVATAR = new TutorialStep("avatar");

        public static TutorialStep GroupNoTelegraphStep()
        {
            return GROUP_NO_TELEGRAPH;
        }

        public static TutorialStep ProfileStep()
        {
            return PROFILE;
        }

        public static TutorialStep AvatarStep()
        {
            return AVATAR;
        }
    }

    /// <summary>
    /// A hint with the texts "tutorial.NAME.title" and "tutorial.NAME.text"; PlayerPrefs keep
    /// that it was seen.
    /// </summary>
    public class TutorialStep
    {
        private readonly string _name;

        public TutorialStep(string name)
        {
            _name = name;
        }

        public bool seen
        {
            get { return PlayerPrefs.GetInt("tutorial." + _name, 0) == 1; }
        }

        public void MaybeShowTutorial()
        {
            // While a dialog is open the step stays queued and returns, so a later Feedback.Show
            // tries again.
            if (seen || (Dialog.view && Dialog.view.gameObject.activeSelf))
            {
                return;
            }
            // It is marked seen before the dialog shows, so a hint that was closed without being
            // read is not shown again.
            PlayerPrefs.SetInt("tutorial." + _name, 1);
            Feedback.Shown(this);
            Dialog.Ok(Models.i18n.Get("tutorial." + _name + ".title"), Models.i18n.Get("tutorial." + _name + ".text"));
        }
    }
}
