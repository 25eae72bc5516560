/*
 * Chat payload structs and category enums. Body holds message, system, recruit-quest and
 * recruit-quest-cancel payloads side by side as value fields, so every Body carries all four, with
 * unset ones left at null strings and zero ids.
 */
using System.Runtime.InteropServices;

namespace Galvezo.Chat
{
    public struct Body
    {
        public MessageBody message;
        public SystemBody system;
        public RecruitQuestBody recruitQuest;
        public RecruitQuestCancelBody recruitQuestCancel;
    }

    public struct MessageBody
    {
        public string speakerId;
        public string speakerName;
        public string speakerMasterId;
        public string body;
    }

    /// <summary>
    /// MessageCategory has 14 members, numbered Message 0 to Unknown 13, while Body has payload
    /// fields for four kinds.
    /// </summary>
    public enum MessageCategory
    {
        Message,
        Stamp,
        System,
        RecruitQuest,
        RecruitQuestCancel,
        RecruitGuild,
        RecruitGuildCancel,
        Date,
        DeleteMessage,
        JoinMember,
        KickMember,
        LeaveMember,
        InviteMember,
        Unknown
    }

    public struct RecruitQuestBody
    {
        public string speakerId;
        public string speakerName;
        public string speakerMasterId;
        public string questId;
        /// <summary>
        /// Both recruit payloads carry an int stageInstanceId; the cancel payload carries nothing
        /// else.
        /// </summary>
        public int stageInstanceId;
        public string recruitMessage;
    }

    public struct RecruitQuestCancelBody
    {
        public int stageInstanceId;
    }

    /// <summary>
    /// RoomType runs from World 0 to Unknown 6, so a default RoomType is World, not Unknown.
    /// </summary>
    public enum RoomType
    {
        World,
        Area,
        Clan,
        Group,
        Party,
        Direct,
        Unknown
    }

    public struct SystemBody
    {
        public string body;
    }
}
