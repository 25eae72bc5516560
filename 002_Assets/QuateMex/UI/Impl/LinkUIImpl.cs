/*
 * Implements every LinkUI prompt with LinkGenericDialogUI and logs each prompt through
 * LinkSystem.Log. Each method maps the dialog's button and input strings onto its typed LinkUI
 * callback. Most of them call back only on confirmation, so cancelling produces no callback at
 * all. The restore-token and age prompts open a second confirmation dialog from inside the first
 * dialog's callback, and they send cancellations and bad input to ShowNotice instead.
 */
using System;
using UnityEngine;

namespace QuateMex.UI.Impl {
    public class LinkUIImpl : LinkUI {
        /// <summary>
        /// The dialog has only a Yes button, so the optional callback fires however it closes. The
        /// log lines are written as soon as the dialog opens, not when it closes.
        /// </summary>
        public override void ShowNotice(string title, string message, Action callback = null) {
            LinkGenericDialogUI.ShowModal((button, input1, input2) => {
                if (callback != null) {
                    callback();
                }
            }, title, message, yes: "了解");
            LinkSystem.Log("[LINK Notice UI]" + title);
            LinkSystem.Log(message);
        }

      public override void CreateEmailBackup(CreateEmailBackupCallback callback) {
        LinkSystem.Log("[LINK CreateEmailBackup UI]");
        LinkGenericDialogUI.ShowModal(
          (button, input1, input2) => {
            // Cancel invokes nothing, so this callback is never called with isYes false. The email
            // is passed on exactly as typed.
            if (button == LinkGenericDialogUI.ButtonCode.Yes) {
              callback(true, input1);
            }
          },
          title: "メールアドレス登録",
          message: "引き継ぎ用のメールアドレスが登録されていません。メールアドレスを入力してください。",
          input1: "メールアドレス",
          notice: string.Empty,   // Empty to hide the notice.
          yes: "登録",
          no: "キャンセル"
          );
      }
      public override void ShowEmailBackup(string email, ShowEmailBackupCallback callback) {
        LinkSystem.Log("[LINK ShowEmailBackup UI]");
        LinkGenericDialogUI.ShowModal(
          (button, input1, input2) => {
                // Maps the three buttons to command names: Yes gives "regenerate", Other gives
                // "delete" and No gives null. The registered email is shown in the notice line.
                switch (button) {
                  case LinkGenericDialogUI.ButtonCode.Yes: callback("regenerate"); break;
                  case LinkGenericDialogUI.ButtonCode.No: callback(null); break;
                  case LinkGenericDialogUI.ButtonCode.Other: callback("delete"); break;
                  }
          },
          title: "メールアドレス確認",
          message: "引き継ぎ用のメールアドレスは登録済みです。",
          notice: email,
          yes: "再発行",
          no: "閉じる",
          other  : "登録削除"
          );
      }

        public override void RestoreWithEmailBackup(RestoreWithEmailBackupCallback callback) {
            LinkSystem.Log("[LINK InputLinkRestoreToken UI]");
            // Calls back only on Yes, passing the email and passcode in input order.
            LinkGenericDialogUI.ShowModal((button, input1, input2) => {
                if (button == LinkGenericDialogUI.ButtonCode.Yes) {
                    callback(true, input1, input2);
                }
            }, title: "メールアドレス登録", message: "引き継ぎ用のメールアドレスとパスコードを入力してください。", input1: "メールアドレス", input2: "パスコード", notice: string.Empty, yes: "引き継ぎ", no: "キャンセル");
        }

        public override void RegisterPasswordBackup(RegisterPasswordBackupCallback callback) {
            LinkSystem.Log("[LINK RegisterPasswordBackup UI]");
            // The single input is handed back as the callback's userPassword argument.
            LinkGenericDialogUI.ShowModal((button, input1, input2) => {
                if (button == LinkGenericDialogUI.ButtonCode.Yes) {
                    callback(true, input1);
                }
            }, title: "ID 登録", message: "引き継ぎ用の ID を入力してください。", input1: "ID", notice: string.Empty, yes: "登録", no: "キャンセル");
        }
      public override void RestoreWithPasswordBackup(RestoreWithPasswordBackupCallback callback) {
        LinkSystem.Log("[LINK RestoreWithPasswordBackup UI]");
        // The two inputs map in order onto userPassword and generatedPassword, and only Yes calls
        // back.
        LinkGenericDialogUI.ShowModal((button, input1, input2) => {
          if (button == LinkGenericDialogUI.ButtonCode.Yes) {
            callback(true, input1, input2);
          }
        }, title: "アカウント引き継ぎ", message: "引き継ぎ用の ID とパスワードを入力してください。", input1: "ID", input2: "パスワード", notice: string.Empty, yes: "引き継ぎ", no: "キャンセル");
      }

        /// <summary>
        /// A two-step flow: the first dialog collects the token, and the second asks for
        /// confirmation while showing it. Cancelling at either step shows a cancellation notice and
        /// never invokes callback.
        /// </summary>
        public override void InputLinkRestoreToken(InputLinkRestoreTokenCallback callback) {
            LinkSystem.Log("[LINK InputLinkRestoreToken UI]");
            LinkGenericDialogUI.ShowModal((button, input1, input2) => {
                if (button == LinkGenericDialogUI.ButtonCode.Yes) {
                    // The inner lambda captures input1, so the confirmation step returns the token
                    // typed in the first dialog. Newlines in the token are shown as spaces in the
                    // notice only.
                    LinkGenericDialogUI.ShowModal((isYesReally, _1, _2) => {
                        if (isYesReally == LinkGenericDialogUI.ButtonCode.Yes) {
                            callback(true, input1);
                        } else {
                            this.ShowNotice("アカウント引き継ぎ", "引き継ぎをキャンセルしました。");
                        }
                    }, title: "アカウント引き継ぎ", message: "引き継ぎを実行しますか？", notice: "引き継ぎトークン: " + input1.Replace("\n", " "), yes: "実行する", no: "キャンセル");
                } else {
                    this.ShowNotice("アカウント引き継ぎ", "引き継ぎをキャンセルしました。");
                }
            }, title: "アカウント引き継ぎ", message: "引き継ぎトークンを入力してください。", input1: "引き継ぎトークン", notice: "引き継ぎトークンはアカウントサイトで入力できます。\n引き継ぎトークンを発行してから1分以内に入力してください", yes: "実行", no: "キャンセル");
        }

        public override void InputAge(InputAgeCallback callback) {
            LinkSystem.Log("[LINK InputAge UI]");
            LinkGenericDialogUI.ShowModal((button, input1, input2) => {
                if (button == LinkGenericDialogUI.ButtonCode.Yes) {
                    int year = 0;
                    int month = 0;
                    // Both fields must parse as integers, otherwise the flow ends with a notice
                    // asking for numbers. The values are not range-checked here, so "1990" and
                    // "13" both parse and reach the confirmation.
                    if (int.TryParse(input1, out year) && int.TryParse(input2, out month)) {
                        // The notice shows the raw inputs as year/month, for example "1990/4".
                        // Only the second Yes passes the parsed values to callback.
                        LinkGenericDialogUI.ShowModal((isYesReally, _1, _2) => {
                            if (isYesReally == LinkGenericDialogUI.ButtonCode.Yes) {
                                callback(true, year, month);
                            } else {
                                this.ShowNotice("年齢登録", "年齢登録をキャンセルしました。");
                            }
                        }, title: "年齢登録", message: "誕生年と誕生月を登録しますか？", notice: input1 + "/" + input2, yes: "登録する", no: "キャンセル");
                    } else {
                        this.ShowNotice("年齢登録", "数字で入力してください。");
                    }
                } else {
                    this.ShowNotice("年齢登録", "年齢登録をキャンセルしました。");
                }
            }, title: "年齢登録", message: "誕生年と誕生月を入力してください。", input1: "誕生年", input2: "誕生月", notice: "誕生年は4桁の西暦で入力してください。", yes: "登録", no: "キャンセル");
        }

        /// <summary>
        /// Unlike most prompts, this one always calls back and passes true only for Yes. For No it
        /// first opens a notice dialog, then reports false without waiting for that notice to
        /// close.
        /// </summary>
        public override void CheckParentalControl(CheckParentalControlCallback callback) {
            LinkSystem.Log("[LINK CheckParentalControl UI]");
            LinkGenericDialogUI.ShowModal((button, input1, input2) => {
                if (button != LinkGenericDialogUI.ButtonCode.Yes) {
                    this.ShowNotice("未成年の方へ", "20歳未満のお客様は保護者の同意なしに課金アイテムを購入することはできません。");
                }
                callback(button == LinkGenericDialogUI.ButtonCode.Yes);
            }, title: "未成年の方へ", message: "課金アイテムを買うために、おとうさんやおかあさんに許可（おゆるし）をもらいましたか？", yes: "はい", no: "いいえ");
        }
    }
}
