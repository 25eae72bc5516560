/*
 * Popup that shows only a text body, with no buttons. The back key is consumed without closing it,
 * and nothing in this class ever closes it.
 */
using SolteRex;
using TMPro;
using UnityEngine;

namespace Galvezo.UI.Dialog
{

    public class CommonForcedDialog : Window
    {
        [SerializeField] SyncText bodyText;

        public CommonForcedDialog()
        {
        }

        public override void OnOpen()
        {
            this.PopupOpen(base.OnOpen);
        }

        public override void OnClose()
        {
            this.PopupClose(base.OnClose);
        }

        public override bool OnBackKey()
        {
            return true;
        }

        /// <summary>
        /// Sets the body from a message id; SetText sets raw text instead.
        /// </summary>
        public void SyncText(MessageId id)
        {
            bodyText.Sync(id);
        }

        public void SetText(string message)
        {
            bodyText.text = message;
        }
    }

}
