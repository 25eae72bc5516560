using System.Collections.Generic;
using Galvezo.Network.Rpc;

namespace Galvezo.Chat
{
    /// <summary>
    /// 所属しているルーム1つ分の情報
    /// サーバーのグループ情報と、クライアントで持つ発言ログ・未読数・通知設定
    /// </summary>
    public class ChatGroupInformation
    {
        /// <summary>
        /// ルームの発言ログの最大数(ChatScreenの表示数と同じ)
        /// </summary>
        public const int MaxMessage = 100;

        /// <summary>
        /// グループ情報(エリアチャットはクライアントで作る)
        /// </summary>
        public ChatGroup Group { get; set; }

        /// <summary>
        /// ルーム種別
        /// </summary>
        public RoomType Type { get; private set; }

        /// <summary>
        /// 新着を通知するか
        /// </summary>
        public bool Notification { get; set; }

        /// <summary>
        /// 未読の発言数
        /// </summary>
        public int UnreadCount { get; set; }

        /// <summary>
        /// 発言ログ(時刻順)
        /// </summary>
        public List<Message> Messages { get; private set; }

        public ChatGroupInformation(ChatGroup group, RoomType type)
        {
            Group = group;
            Type = type;
            Notification = true;
            Messages = new List<Message>();
        }
    }
}
