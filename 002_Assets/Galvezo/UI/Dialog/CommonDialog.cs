/*
 * Reusable popup that works either as a message with one close button or as a yes/no question. The
 * SetTextDialog overloads hide the yes and no buttons and wire the close button. The
 * SetYesNoDialog overloads set the body and button labels, wire yes and no, and hide the close
 * button. Tapping outside and the back key click whichever of those buttons is visible, so they
 * run the same callbacks as a real tap. Each button closes the window before running the caller's
 * callback, which may be null.
 */
using System;
using SolteRex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Dialog
{

    public class CommonDialog : Window
    {
        [SerializeField] SyncText bodyText;
        [SerializeField] UnityEngine.UI.Button closeButton;
        [SerializeField] UnityEngine.UI.Button yesButton;
        [SerializeField] UnityEngine.UI.Button noButton;

        public CommonDialog()
        { }

        public override void OnOpen()
        {
            this.PopupOpen(base.OnOpen);
        }

        public override void OnClose()
        {
            this.PopupClose(base.OnClose);
        }

        public override void OnTapCloser()
        {
            // In yes/no mode the close button is hidden, so a tap outside does nothing.
            if (closeButton.gameObject.activeInHierarchy)
            {
                closeButton.onClick.Invoke();
            }
        }

        public override bool OnBackKey()
        {
            // In yes/no mode the back key acts as No; in both modes it is consumed by returning
            // true.
            if (closeButton.gameObject.activeInHierarchy)
            {
                closeButton.onClick.Invoke();
            }
            if (noButton.gameObject.activeInHierarchy)
            {
                noButton.onClick.Invoke();
            }
            return true;
        }

        public void SetTextDialog(string body, Action onClick)
        {
            //本文
            bodyText.text = body;
            //「OK」ボタン設定
            closeButton.onClick.AddListener(() =>
            {
                CloseWindow();
                onClick?.Invoke();
            });
            //不要なボタンを非表示
            yesButton.gameObject.SetActive(false);
            noButton.gameObject.SetActive(false);
        }

        public void SetTextDialog(MessageId bodyId, Action onClick)
        {
            // Resolves the message id to text and reuses the string overload.
            SetTextDialog(Utility.Singleton<Locator>.Instance.Message.GetOrDefault(bodyId), onClick);
        }

        public void SetYesNoDialog(string body, MessageId yesButtonTextId, MessageId noButtonTextId, Action<bool> onSelect)
        {
            bodyText.text = body;
            // Each button's label is a SyncText on a child named "label".
            yesButton.transform.Find("label").GetComponent<SyncText>().Sync(yesButtonTextId);
            noButton.transform.Find("label").GetComponent<SyncText>().Sync(noButtonTextId);
            SetUpYesNoDialogButton(onSelect);
        }

        public void SetYesNoDialog(MessageId bodyId, MessageId yesButtonTextId, MessageId noButtonTextId, Action<bool> onSelect)
        {
            // Unlike the string overload, the body is synced from a message id.
            bodyText.Sync(bodyId);
            yesButton.transform.Find("label").GetComponent<SyncText>().Sync(yesButtonTextId);
            noButton.transform.Find("label").GetComponent<SyncText>().Sync(noButtonTextId);
            SetUpYesNoDialogButton(onSelect);
        }

        public void SetYesNoDialog(string body, string yesButtonText, string noButtonText, Action<bool> onSelect)
        {
            bodyText.text = body;
            // Raw strings are set directly instead of being synced from message ids.
            yesButton.transform.Find("label").GetComponent<SyncText>().text = yesButtonText;
            noButton.transform.Find("label").GetComponent<SyncText>().text = noButtonText;
            SetUpYesNoDialogButton(onSelect);
        }

        void SetUpYesNoDialogButton(Action<bool> onSelect)
        {
            yesButton.onClick.AddListener(() =>
            {
                CloseWindow();
                onSelect?.Invoke(true);
            });
            noButton.onClick.AddListener(() =>
            {
                CloseWindow();
                onSelect?.Invoke(false);
            });
            closeButton.gameObject.SetActive(false);
        }
    }

}
