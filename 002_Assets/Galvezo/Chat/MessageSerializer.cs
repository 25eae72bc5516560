/*
 * Converts chat messages to and from JSON. ToJson escapes the body and speaker name through a
 * replacement table and fills a fixed template. FromJson reads the category with MiniJSON first,
 * then either deserializes the matching body type with JsonUtility or builds a localized system
 * message through CreateSystemMessage. A deletion is reported through the out parameter rather
 * than as a message, and any parse error is logged and yields null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Galvezo.Models.Player;
using Galvezo.Utility;
using SolteRex;


namespace Galvezo.Chat
{
    /// <summary>
    /// One chat entry; only the member of body that matches Category is filled in.
    /// </summary>
    public struct Message
    {
        public string Id { get; private set; }
        public MessageCategory Category { get; private set; }
        public bool IsOwn { get; private set; }
        public Body body;
        public DateTime Timestamp { get; private set; }

        /// <summary>
        /// When no body is passed, an empty Body is used and the message counts as not the user's
        /// own.
        /// </summary>
        public Message(string id, DateTime timestamp, MessageCategory category, Body body = new Body(), bool isOwn = false)
        {
            Id = id;
            Timestamp = timestamp;
            Category = category;
            IsOwn = isOwn;
            this.body = body;
        }
    }

    public static class MessageSelializer
    {
        /// <summary>
        /// Doubled braces are literal braces in string.Format; the placeholders are category,
        /// speaker id, speaker name, master id and body, in that order.
        /// </summary>
        private static readonly string messageFormat =
                "{{\"category\":\"{0}\",\"speakerId\":\"{1}\",\"speakerName\":\"{2}\",\"speakerMasterId\":\"{3}\",\"body\":\"{4}\"}}";

        private static readonly string categoryText = "category";
        private static readonly string accountName = "accountName";
        private static readonly string messageId = "messageId";

        /// <summary>
        /// Entries are applied in enumeration order, so "&amp;" must come before the other entities
        /// and backslash before quote; otherwise characters added by an earlier replacement would
        /// be escaped again.
        /// </summary>
        private static readonly Dictionary<string, string> parseCharacterList = new Dictionary<string, string>
        {
            // XMLとして解釈される文字列を変換
            { "&", "&amp;" }, { "'", "&apos;" }, { "<", "&lt;" }, { ">", "&gt;" },

            // JSONで解釈される文字列を変換
            { "\\", "\\\\" }, { "\"", "\\\"" },
        };

        public static string ToJson(MessageCategory category, string speakerId, string speakerName, string speakerMasterId, string body)
        {
            // 禁止文字を変換
            foreach (KeyValuePair<string, string> word in parseCharacterList)
            {
                // Only body and speakerName are escaped, and both must be non-null. For example,
                // Say "hi" & go becomes Say \"hi\" &amp; go.
                body = body.Replace(word.Key, word.Value);
                speakerName = speakerName.Replace(word.Key, word.Value);
            }

            return string.Format(messageFormat, category.ToString(), speakerId, speakerName, speakerMasterId, body);
        }

        /// <summary>
        /// Returns null for deletions, unknown categories and failures; deleteMessageId stays empty
        /// unless the category is DeleteMessage.
        /// </summary>
        public static Message? FromJson(string id, bool isOwn, DateTime timestamp, string json, out string deleteMessageId)
        {
            deleteMessageId = string.Empty;

            try
            {
                var body = new Body();
                // MiniJSON is used only to read single keys; the typed bodies below read the whole
                // json again with JsonUtility.
                var dic = (IDictionary<string, object>)MiniJSON.Json.Deserialize(json);

                if (dic == null || !dic.ContainsKey(categoryText))
                {
                    throw new FormatException();
                }

                // An unknown category name makes Enum.Parse throw, which is caught below and
                // results in null.
                var category = (MessageCategory)Enum.Parse(typeof(MessageCategory), (string)dic[categoryText]);
                switch (category)
                {
                    case MessageCategory.System:
                        body.system = new SystemBody { body = (string)dic["body"] };
                        return new Message(id, timestamp, category, body, isOwn);
                    case MessageCategory.Message:
                    case MessageCategory.Stamp:
                        body.message = JsonUtility.FromJson<MessageBody>(json);
                        return new Message(id, timestamp, category, body, isOwn);
                    case MessageCategory.RecruitQuest:
                        body.recruitQuest = JsonUtility.FromJson<RecruitQuestBody>(json);
                        // For recruit posts, the caller's isOwn is replaced by comparing the
                        // speaker id with the local player's id.
                        isOwn = body.recruitQuest.speakerId == Player.Instance.PlayerID.ToString();
                        return new Message(id, timestamp, category, body, isOwn);
                    case MessageCategory.RecruitQuestCancel:
                        body.recruitQuestCancel = JsonUtility.FromJson<RecruitQuestCancelBody>(json);
                        return new Message(id, timestamp, category, body, false);
                    case MessageCategory.JoinMember:
                    case MessageCategory.KickMember:
                    case MessageCategory.LeaveMember:
                    case MessageCategory.InviteMember:
                        // A missing accountName key throws and is caught. The resulting message
                        // takes its id from the timestamp, not from the id argument.
                        return CreateSystemMessage(category, (string)dic[accountName], timestamp);
                    case MessageCategory.DeleteMessage:
                        deleteMessageId = (string)dic[messageId];
                        return null;
                    default:
                        return null;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return null;
            }
        }

        /// <summary>
        /// Picks the text key for each membership event and formats the localized template with the
        /// account name as its {0} argument; other categories throw NotSupportedException.
        /// </summary>
        public static Message CreateSystemMessage(MessageCategory category, string message, DateTime timestamp)
        {
            MessageId messageId;
            switch (category)
            {
                case MessageCategory.JoinMember:
                    messageId = new MessageId("Msg_Chat_1010");
                    break;
                case MessageCategory.LeaveMember:
                    messageId = new MessageId("Msg_Chat_1020");
                    break;
                case MessageCategory.KickMember:
                    messageId = new MessageId("Msg_Chat_1030");
                    break;
                case MessageCategory.InviteMember:
                    messageId = new MessageId("Msg_Chat_1040");
                    break;
                default:
                    throw new NotSupportedException();
            }

            var text = Singleton<Locator>.Instance.Message.GetOrDefault(messageId);
            var body = string.Format(text, message);
            return CreateSystemMessage(body, timestamp);
        }

        public static Message CreateSystemMessage(string message)
        {
            // Uses the synchronized clock rather than local time.
            return CreateSystemMessage(message, TimeSynchronizer.Now);
        }

        static Message CreateSystemMessage(string message, DateTime timestamp)
        {
            var body = new Body();
            body.system = new SystemBody { body = message };
            // The id is the timestamp in ticks, so two system messages created at the same tick
            // get the same id.
            return new Message(timestamp.Ticks.ToString(), timestamp, MessageCategory.System, body);
        }
    }
}
