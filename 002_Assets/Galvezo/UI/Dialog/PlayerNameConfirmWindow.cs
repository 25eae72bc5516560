/*
 * Yes/no window that shows a proposed name and reports the player's answer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Dialog
{

    public class PlayerNameConfirmWindow : Window
    {
        [SerializeField] Button yesButton;
        [SerializeField] Button noButton;
        [SerializeField] Text nameLabel;


        public PlayerNameConfirmWindow()
        {
        }

        /// <summary>
        /// ダイアログを設定する
        /// </summary>
        /// <param name="name"></param>
        /// <param name="onSelect"></param>
        public void SetDialog(string name, Action<bool> onSelect)
        {
            // 名前をセット
            nameLabel.text = name;

            // Both buttons close the window before calling onSelect, which may be null.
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
        }


    }

}
