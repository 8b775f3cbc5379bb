/*
 * Fills the one dialog with texts and actions and shows it, rewiring both buttons on each Show
 * call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// The one dialog: title, text, an OK button and an optional cancel button; either button
    /// closes it before its action runs.
    /// </summary>
    public class DialogView : MonoBehaviour
    {
        public Text title;
        public Text text;
        public Button okButton;
        public Text okLabel;
        public Button cancelButton;
        public Text cancelLabel;

        public void Show(string title, string text, string ok, Action onOk, string cancel, Action onCancel)
        {
            this.title.text = title;
            this.text.text = text;
            okLabel.text = ok;
            SetButton(okButton, onOk);
            cancelLabel.text = cancel;
            // With no cancel label the cancel button hides; its action is still wired.
            cancelButton.SetActive(cancel != null);
            SetButton(cancelButton, onCancel);
            gameObject.SetActive(true);
        }

        private void SetButton(Button button, Action action)
        {
            // The dialog is reused, so earlier listeners must go; otherwise a click would also run
            // the actions of previous Show calls.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                // Hiding first means an action that calls Show again leaves the new dialog
                // visible.
                gameObject.SetActive(false);
                if (action != null)
                {
                    action();
                }
            });
        }
    }
}
