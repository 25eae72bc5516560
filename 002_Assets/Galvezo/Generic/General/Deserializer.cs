/*
 * Parses the general settings JSON into one Settings object that holds each section, using Unity's
 * JsonUtility.
 */
using System;
using UnityEngine;

namespace Galvezo.Generic.General
{
    public class Deserializer
    {
        [Serializable]
        public struct GeneralQuestSetting
        {
            public string[] EpisodeOrder;
            public string[] ReviewGuideSkit;
        }

        [Serializable]
        public class Settings
        {
            public GashaSetting Gasha;
            public GeneralBattleSetting Battle;
            public GeneralBattleSkitSetting BattleSkit;
            public GeneralImmuneSetting Immune;
            public GeneralLobbySetting Lobby;
            public GeneralExchangeSetting Exchange;
            public GeneralAutoPlaySetting AutoPlay;
            public GeneralQuestSetting Quest;
            public GeneralItemLimitSetting ItemLimit;
        }

        public Deserializer() {}

        /// <summary>
        /// JsonUtility fills only public or [SerializeField] fields of [Serializable] types.
        /// Sections or fields absent from the text keep their default values.
        /// </summary>
        public Settings Deserialize(string text)
        {
            return JsonUtility.FromJson<Settings>(text);
        }
    }
}
