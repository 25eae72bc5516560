/*
 * Plain setting records and enums used across the game. Structs marked System.Serializable can be
 * serialized by Unity through their public fields. BattleSkitSetting ties a skit id to a list of
 * BattleSkitFrame, and each frame gives message text, a baloon int, an optional icon, position,
 * scale and duration.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo
{
    public struct BattleSkitFrame
    {
        public string message;
        public int baloon;
        /// <summary>
        /// iconId holds a value whether or not useIcon is set; only the flag says whether it
        /// applies.
        /// </summary>
        public bool useIcon;
        public SolteRex.IconID iconId;
        public Vector2 position;
        public Vector2 scale;
        public float duration;
    }

    public struct BattleSkitSetting
    {
        public SolteRex.BattleSkitId skitId;
        /// <summary>
        /// frames keeps list order and is null until assigned.
        /// </summary>
        public List<BattleSkitFrame> frames;
    }

    /// <summary>
    /// Three strengthening kinds each for characters and scene carts, numbered 0 to 5.
    /// </summary>
    public enum CampaignType
    {
        CharacterStregtheningExp,
        CharacterStregtheningGold,
        CharacterStregtheningProbability,
        SceneCartStregtheningExp,
        SceneCartStregtheningGold,
        SceneCartStregtheningProbability
    }

    [System.Serializable]
    public struct GashaSetting
    {
        /// <summary>
        /// UrlDev and UrlRelease sit side by side; this struct does not choose between them.
        /// </summary>
        public string UrlDev;
        public string UrlRelease;
    }

    [System.Serializable]
    public struct GeneralBattleSkitSetting
    {
        /// <summary>
        /// Float timings that are 0 in a default-constructed struct.
        /// </summary>
        public float DefaultWaitSecondsForNextSentence;
        public float FadeInSeconds;
        public float SecondsPerCharacter;
    }

    [System.Serializable]
    public struct GeneralItemLimitSetting
    {
        /// <summary>
        /// One int limit per item kind; any limit left unset is 0.
        /// </summary>
        public int CharacterPiece;
        public int UniversalPiece;
        public int SkillCard;
        public int Gold;
        public int Gem;
        public int FreeGem;
        public int GashaTicket;
        public int CharacterStrengtheningMaterial;
        public int CharacterLimitBreakingMaterial;
    }

    [System.Serializable]
    public struct GeneralLobbySetting
    {
        public string BgmName;
    }

    public struct GokuiValue
    {
        public SolteRex.GokuiId id;
        public SolteRex.GokuiPoint point;
    }

    public enum GrantType
    {
        A,
        B,
        C
    }

    /// <summary>
    /// Pairs a rarity and limitBreakLevel with needed counts of four material sizes and gold.
    /// </summary>
    public struct LevelUpCostSetting
    {
        public SolteRex.CharacterRarity rarity;
        public int limitBreakLevel;
        public int needSmallMaterial;
        public int needMediumMaterial;
        public int needLargeMaterial;
        public int needSpecialMaterial;
        public int needGold;
    }

    public struct LimitBreakMaterialSetting
    {
        public string id;
        /// <summary>
        /// special is a bool kept apart from the Special member of size.
        /// </summary>
        public bool special;
        public SolteRex.NenAttribute nenAttribute;
        public MaterialSize size;
    }

    /// <summary>
    /// None is 0, so an unset category is None.
    /// </summary>
    public enum LobbyNpcCategory
    {
        None,
        Quest,
        PvP
    }

    /// <summary>
    /// Small is 0 and the default; Unknown is last at 4.
    /// </summary>
    public enum MaterialSize
    {
        Small,
        Medium,
        Large,
        Special,
        Unknown
    }

    public enum MissionConditionType
    {
        /// <summary>
        /// Unknown is first at 0, so unset values read Unknown; AchieveMission is 15.
        /// </summary>
        Unknown,
        QuestClear,
        MultiPlay,
        UsingKanban,
        NewLogin,
        TotalLogin,
        ReachingCharacterLevel,
        ReachingCharacterMarginalBreak,
        ReachingCharacterAwakenLevel,
        ReachingSkillCardLevel,
        ChallengeMasteryLevelUp,
        JoinGuild,
        EditSelfIntroduction,
        JoinGroup,
        SettingTakeOver,
        AchieveMission
    }

    /// <summary>
    /// Numbered Daily 0, Event 1, Normal 2.
    /// </summary>
    public enum MissionType
    {
        Daily,
        Event,
        Normal
    }
}
