/*
 * Shows the local player's name and account code, with a button that copies the code to the
 * clipboard. Setup stores the code for that button and fills both labels. The close button, which
 * is found by path, and the back key both close the window.
 */
using Galvezo;
using Galvezo.Network.Rpc;
using Galvezo.Status;
using Galvezo.UI;
using Galvezo.Utility;
using SolteRex;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;

namespace Galvezo.UI
{
    internal class OwnPlayerProfile : Window
    {
        [SerializeField] private Text nameLabel;
        [SerializeField] private SyncText idLabel;
        [SerializeField] private Button copyButton;

        private static readonly MessageId IdFormat = new MessageId("Msg_Common_8310");

        /// <summary>
        /// Code copied by the copy button; it is null until Setup runs.
        /// </summary>
        private String curreintId;

        public override void OnOpen()
        {
            this.VerticalOpen(base.OnOpen);
            this.transform.Find("Common_PopWindowBg/Button_Common@button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => this.CloseWindow());
            copyButton.onClick.AddListener(() =>
            {
                UniClipboard.SetText(curreintId);
            });
            
        }
 
        public override void OnClose()
        {
            this.PopupClose(base.OnClose);
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();
            return true;
        }

        public void Setup(string code, string name)
        {
            curreintId = code;
            idLabel.SyncFormat(IdFormat, code);
            nameLabel.text = name;
        }
    }
}
