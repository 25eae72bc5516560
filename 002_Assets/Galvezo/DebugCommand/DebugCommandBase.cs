/*
 * Base component for a dropdown-driven text command console. A subclass fills functions and then
 * calls Init, which fills the dropdown and wires up the Exec button. Pressing it runs the selected
 * command with the input field's text as the argument, either through SendMessage or, for
 * "Manual", by reading the command name from the text. The parsing helpers convert full-width
 * digits and report bad input to the log text.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

namespace Galvezo.DebugCommand {
    public class DebugCommandBase : MonoBehaviour {

        [SerializeField] private Dropdown functionDropdown;
        [SerializeField] private InputField inputField;
        [SerializeField] private Text logText;

        protected List<Command> functions;
        /// <summary>
        /// Arguments split on both the half-width space and the full-width ideographic space.
        /// </summary>
        protected static char[] separator = new char[] { ' ', '　' };

        public struct Command {          //子クラスが設定するコマンド情報
            public string command;      //実際に実行する関数
            public string description; //ドロップダウンで表示されるテキスト
            public string option;          // parameter欄に書かれるテキスト

        }

        /// <summary>
        /// functions must already be set and contain at least one entry, because SelectDropdown(0)
        /// indexes it directly.
        /// </summary>
        public void Init() {                //デバッグの説明用テキストを登録
            var dropdownDataList = functions.Select(x => new Dropdown.OptionData() { text = x.description }).ToList();
            functionDropdown.AddOptions(dropdownDataList);

            // 強制的に表示を更新させる
            functionDropdown.RefreshShownValue();

            // ドロップダウン初期表示の値設定を行います。
            functionDropdown.value = 0;

            // ドロップダウンの値が変更された際のイベントを登録します。
            functionDropdown.onValueChanged.AddListener(SelectDropdown);

            // ドロップダウンの初期値を設定します。
            SelectDropdown(0);

            //   Execボタンのコンポーネントを参照します。
            var button = transform.Find("Button").GetComponent<Button>();

            // クリックしたときのイベントを追加します。
            button.onClick.AddListener(() =>
            {
                var command = functions[functionDropdown.value];       // ex, "ItemGet","200","2" -> debugcommands.ItemGet(200,2)

                ExecuteFunction(command.command,inputField.text);                  //文字から関数を実行


            });
            
        }

        /// <summary>
        /// Shows the selected command's option text as the placeholder, then clears both the input
        /// and the log.
        /// </summary>
        void SelectDropdown(int selectIndex) {
            var selectedItem = functions[selectIndex];   // ex, ItemGet

            inputField.placeholder.GetComponent<Text>().text = selectedItem.option;
            inputField.text = string.Empty;

            SetLog(string.Empty); // ログを初期化
        }


        protected void SetLog(string text) {
            logText.text = text;
        }

        protected void AddLog(string text) {
            logText.text += text;
        }

        /// <summary>
        /// Returns int.MinValue as a failure marker after logging the error, so callers must check
        /// for it. For example, "１２" becomes "12" and parses to 12.
        /// </summary>
        protected int  ToInt(string s) {
            int num = 0;
            if (!int.TryParse(ZenkakuToHankakuNumber(s), out num)) {
                SetLog("入力が不正です！");
                return int.MinValue;
            }
            return num;
        }

        /// <summary>
        /// Parses as uint and returns the result as int, using the same int.MinValue failure
        /// marker.
        /// </summary>
        protected int ToUint(string s) {
            uint num = 0;
            if (!uint.TryParse(ZenkakuToHankakuNumber(s), out num)) {
                SetLog("入力が不正です！");
                return int.MinValue;
            }
            return (int)num;
        }

        static private string ZenkakuToHankakuNumber(string s) {

            // Each full-width digit is shifted by its distance from '０' onto the ASCII digits. For
            // example, '７' minus '０' is 7, and '0' plus 7 is '7'. All other characters are left as
            // they are.
            return Regex.Replace(s, "[０-９]", p => ((char)(p.Value[0] - '０' + '0')).ToString());
        }

        /// <summary>
        /// A key that matches no registered command does nothing. A match calls the method with
        /// that name on this GameObject's components, passing the raw string.
        /// </summary>
        private void ExecuteFunction(string functionKey, string param) {

            if (functionKey == "Manual") {
                ExecuteManual(param);
            } else if (functions.Any((x => x.command == functionKey))) {
                gameObject.SendMessage(functionKey, param);
            }
        }

        /// <summary>
        /// For example, "ItemGet 200 2" produces the command "ItemGet" and the argument "200 2",
        /// skipping exactly one separator. Text holding only a name gives an empty argument.
        /// </summary>
        void ExecuteManual(string param) {
            if (string.IsNullOrEmpty(param)) {
                return;
            }
            var command = param.Split(separator)[0];           //Manual　ＡＢＣ -> ABC
            var subParam = param.Length > command.Length ? param.Substring(command.Length + 1) : string.Empty;
            ExecuteFunction(command, subParam);
        }

    }


}
