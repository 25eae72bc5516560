/*
 * Serializable records; dateTime is a long. LastPlayedQuests wraps the list as a field of its own
 * serializable struct.
 */
using System.Collections.Generic;

namespace Galvezo.UI.QuestSelect
{
    [System.Serializable]
    public struct LastPlayedQuest
    {
        public long dateTime;
        public string chapterId;
        public string questId;
        public int beforeClearCount;
    }

    [System.Serializable]
    public struct LastPlayedQuests
    {
        public List<LastPlayedQuest> quests;
    }
}
