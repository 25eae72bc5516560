/*
 * Confirmation popup for awakening. Setup fills in the required and consumed counts and stores a
 * callback, which receives true for OK and false for cancel or back key after the window closes.
 */
using System;
using SolteRex;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Piece
{
    internal class AwakenConfirmationWindow : Window
    {
        /// <summary>
        /// Highlight color for the universal count when any is consumed.
        /// </summary>
        private static readonly Color consumeUniversalColor = new Color(1f, 0.56f, 0f);

        [SerializeField]
        private SyncText requiredCountLabel;
		[SerializeField]
		private SyncText consumeCountLabel;
        
		[SerializeField]
		private SyncText universalCountTitleLabel;
		[SerializeField]
		private SyncText consumeUniversalCountLabel;
        
		[SerializeField]
        private Button okButton;
		[SerializeField]
        private Button cancelButton;

		/// <summary>
		/// No-op default so a button press before Setup does not hit a null delegate.
		/// </summary>
		private Action<bool> onSelect = _ => { };

        public override void OnOpen()
        {
            this.PopupOpen(base.OnOpen);

            this.okButton.onClick.AddListener(() => this.OnClickButton(true));
            this.cancelButton.onClick.AddListener(() => this.OnClickButton(false));
        }

        public override void OnClose()
        {
            this.PopupClose(base.OnClose);
        }

        public override bool OnBackKey()
        {
            // The back key acts as cancel.
            this.OnClickButton(false);
            return true;
        }

        private void OnClickButton(bool select)
        {
            // Closes before invoking the callback, so the callback can open another window.
            this.CloseWindow();
            this.onSelect(select);
        }

        public void Setup(int required, int consume, int consumeUniversal, Action<bool> onSelect)
        {
            this.onSelect = onSelect;
            this.requiredCountLabel.SyncFormat(new MessageId("Msg_Piece_0070"), required);
            this.consumeCountLabel.text = consume.ToString();

            this.consumeUniversalCountLabel.text = consumeUniversal.ToString();
            // Both the universal count and its title turn the highlight color when
            // consumeUniversal is above zero, and are white at zero.
            var color = consumeUniversal > 0 ? consumeUniversalColor : Color.white;
            this.consumeUniversalCountLabel.color = color;
            this.universalCountTitleLabel.color = color;
        }
    }
}
