using System;
using drataVio.core.actions;
using prefabs;
using UnityEngine;

namespace drataVio.models
{
    /// <summary>
    /// Shows the scene's one dialog (UiController gives it).
    /// </summary>
    public static class Dialog
    {
        public static DialogView view;

        public static void Ok(string title, string text)
        {
            Show(title, text, Models.i18n.Get("ok"), null, null, null, null);
        }

        public static void Error(string text, Action onOk = null)
        {
            Show(Models.i18n.Get("error"), text, Models.i18n.Get("ok"), onOk, null, null, null);
        }

        /// <summary>
        /// A null cancel label shows no cancel button.
        /// </summary>
        public static void Show(string title, string text, string ok, Action onOk, string cancel, Action onCancel, Sprite icon)
        {
            if (view)
            {
                view.Show(title, text, ok, onOk, cancel, onCancel);
            }
        }

        /// <summary>
        /// Asks to pay the coins and runs the action when confirmed.
        /// </summary>
        public static void ConfirmBuy<T>(int coins, AbstractAction<T> action, string title = null, string text = null) where T : AResult
        {
            var coinsText = coins.ToString("N0");
            Show(title ?? Models.i18n.Get("confirmBuy.title"),
                text ?? Models.i18n.Get("confirmBuy.text", "coins", coinsText),
                Models.i18n.Get("confirmBuy.button", "coins", coinsText),
                () => action.Run(),
                Models.i18n.Get("cancel"), null, null);
        }
    }
}
