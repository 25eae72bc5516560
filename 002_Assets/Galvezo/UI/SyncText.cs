/*
 * Fills the TextMeshPro text from the message settings reached through Locator.Instance, replacing
 * the whole text on each call. Each Sync method only chooses which lookup on the settings supplies
 * the string.
 */
using SolteRex;
using TMPro;

namespace Galvezo.UI
{
    /// <summary>
    /// メッセージ設定の文言を表示するテキスト
    /// </summary>
    public class SyncText : TextMeshProUGUI
    {
        private static Generic.Message.SettingHolder Message
        {
            // Read on every call, so a replaced message setting is picked up by the next call.
            get { return Locator.Instance.Message; }
        }

        /// <summary>
        /// メッセージIDの文言を表示する
        /// </summary>
        public void Sync(MessageId id)
        {
            text = Message.GetOrDefault(id);
        }

        /// <summary>
        /// メッセージIDの文言をフォーマットとして引数を埋めて表示する
        /// </summary>
        public void SyncFormat(MessageId id, params object[] args)
        {
            // string.Format throws FormatException when the message refers to more arguments than
            // are given.
            text = string.Format(Message.GetOrDefault(id), args);
        }

        public void SyncName(string id)
        {
            text = Message.GetNameOrDefault(id);
        }

        public void SyncRuby(string id)
        {
            text = Message.GetRubyOrDefault(id);
        }

        public void SyncDesc(string id)
        {
            text = Message.GetDescOrDefault(id);
        }

        /// <summary>
        /// 報酬アイテムの名前を表示する
        /// </summary>
        public void SyncItemName(RewardType type, string id)
        {
            // Goes through SyncName, so the lookup uses the id alone.
            SyncName(id);
        }

        /// <summary>
        /// 報酬アイテムの説明を表示する
        /// </summary>
        public void SyncItemDesc(RewardType type, string id)
        {
            // Goes through SyncDesc in the same way.
            SyncDesc(id);
        }
    }
}
