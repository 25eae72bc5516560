/*
 * Static conversions from loosely typed values, passed as object, into strings, numbers, dates,
 * typed ids and enums. Nearly every conversion starts from ToString or ToInt, so their null
 * handling flows through: null becomes "" or 0 before further parsing. The numeric helpers unbox
 * an exact boxed type and then narrow it. The enum helpers either call Enum.Parse on the text or
 * match it against fixed Japanese labels, and most label tables fall back to a default member
 * instead of failing.
 */
using System;
using SolteRex;
using SolteRex.Action;
using Object = System.Object;

namespace Galvezo.Generic
{
    public static class Deserializer
    {
        /// <summary>
        /// Null gives the empty string; any non-string object throws InvalidCastException from the
        /// cast.
        /// </summary>
        public static string ToString(object obj)
        {
            return obj == null ? string.Empty : (string)obj;
        }

        /// <summary>
        /// Expects a boxed long, because unboxing requires the exact type: boxed 5L gives 5, while
        /// a boxed int throws InvalidCastException. Null gives 0. In the default unchecked context
        /// a long outside int range loses its high bits instead of throwing.
        /// </summary>
        public static int ToInt(object obj)
        {
            return obj == null ? 0 : (int)(long)obj;
        }

        /// <summary>
        /// Null gives 0; the object must be a boxed long.
        /// </summary>
        public static long ToLong(object obj)
        {
            return obj == null ? 0 : (long)obj;
        }

        /// <summary>
        /// Expects a boxed double, which is narrowed to float; a boxed float or int throws
        /// InvalidCastException, and null gives 0.
        /// </summary>
        public static float ToFloat(object obj)
        {
            return obj == null ? 0.0f : (float)((double)obj);
        }

        public static double ToDouble(object obj)
        {
            return obj == null ? 0.0d : (double)obj;
        }

        /// <summary>
        /// Null gives false; the object must be a boxed bool.
        /// </summary>
        public static bool ToBool(object obj)
        {
            return obj == null ? false : (bool)obj;
        }

        /// <summary>
        /// Parses with the current culture. Null becomes "", which makes DateTime.Parse throw
        /// FormatException.
        /// </summary>
        public static DateTime ToDateTime(object obj)
        {
            return DateTime.Parse(ToString(obj));
        }

        /// <summary>
        /// Non-throwing variant: null, empty or unparseable text returns null instead of a
        /// FormatException.
        /// </summary>
        public static DateTime? ToNullableDateTime(object obj)
        {
            DateTime temp;
            if (DateTime.TryParse(ToString(obj), out temp))
            {
                return temp;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Like ToDateTime, null becomes "" and TimeSpan.Parse throws on it.
        /// </summary>
        public static TimeSpan ToTimeSpan(object obj)
        {
            return TimeSpan.Parse(ToString(obj));
        }

        /// <summary>
        /// Returns null for text TimeSpan.TryParse rejects, including null and empty.
        /// </summary>
        public static TimeSpan? ToNullableTimeSpan(object obj)
        {
            TimeSpan temp;
            if (TimeSpan.TryParse(ToString(obj), out temp))
            {
                return temp;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Enum.Parse matches member names case-sensitively and also accepts numeric text, so "2"
        /// yields the member with value 2. Null or unknown text throws ArgumentException.
        /// </summary>
        public static T ToEnum<T>(object obj) where T : struct
        {
            return (T)Enum.Parse(typeof(T), ToString(obj));
        }

        /// <summary>
        /// The stat wrappers go through ToInt, so they share its boxed-long requirement and map
        /// null to a value of 0.
        /// </summary>
        public static HitPoint ToHitPoint(object obj)
        {
            return new HitPoint(ToInt(obj));
        }

        public static Ap ToAp(object obj)
        {
            return new Ap(ToInt(obj));
        }

        public static Atk ToAtk(object obj)
        {
            return new Atk(ToInt(obj));
        }

        public static Def ToDef(object obj)
        {
            return new Def(ToInt(obj));
        }

        /// <summary>
        /// The id wrappers go through ToString, so a null input is wrapped as the empty string
        /// rather than null.
        /// </summary>
        public static NormalAttackID ToNormalAttackId(object obj)
        {
            return new NormalAttackID(ToString(obj));
        }

        public static SkillID ToSkillId(object obj)
        {
            return new SkillID(ToString(obj));
        }

        public static EnchantID ToEnchantId(object obj)
        {
            return new EnchantID(ToString(obj));
        }

        public static IconID ToIconId(object obj)
        {
            return new IconID(ToString(obj));
        }

        public static QuestID ToQuestId(object obj)
        {
            return new QuestID(ToString(obj));
        }

        public static RewardID ToRewardID(object obj)
        {
            return new RewardID(ToString(obj));
        }

        public static SkitID ToSkitId(object obj)
        {
            return new SkitID(ToString(obj));
        }

        public static BattleSkitId ToBattleSkitId(object obj)
        {
            return new BattleSkitId(ToString(obj));
        }

        public static TipsID ToTipsId(object obj)
        {
            return new TipsID(ToString(obj));
        }

        public static SkillCardId ToSkillCardId(object obj)
        {
            return new SkillCardId(ToString(obj));
        }

        public static SkillCardCategoryId ToSkillCardCategoryId(object obj)
        {
            return new SkillCardCategoryId(ToString(obj));
        }

        public static AppearanceId ToAppearanceId(object obj)
        {
            return new AppearanceId(ToString(obj));
        }

        public static MasteryId ToMasteryId(object obj)
        {
            return new MasteryId(ToString(obj));
        }

        public static AffiliatedGroupId ToAffiliateGroupId(object obj)
        {
            return new AffiliatedGroupId(ToString(obj));
        }

        public static AffiliatedPersonId ToAffiliatedPersonId(object obj)
        {
            return new AffiliatedPersonId(ToString(obj));
        }

        public static MessageId ToMessageId(object obj)
        {
            return new MessageId(ToString(obj));
        }

        public static AiGroupId ToAiGroupId(object obj)
        {
            return new AiGroupId(ToString(obj));
        }

        /// <summary>
        /// A string is parsed with int.Parse, so "3" gives (CharacterRarity)2 and non-numeric text
        /// throws FormatException. Anything else goes through ToInt, so null gives 0 and then
        /// (CharacterRarity)(-1).
        /// </summary>
        public static CharacterRarity ToCharacterRarity(Object obj)
        {
            if(obj is string)
            {
                int rarity = int.Parse(ToString(obj));
                return ToCharacterRarity(rarity);
            }
            return ToCharacterRarity(ToInt(obj));
        }

        /// <summary>
        /// Data rarity is one-based and the enum zero-based: 1 maps to (CharacterRarity)0. There is
        /// no range check, so values outside the enum pass through as undefined members.
        /// </summary>
        public static CharacterRarity ToCharacterRarity(int rarity)
        {
            return (CharacterRarity)(rarity - 1);
        }

        /// <summary>
        /// These six helpers call Enum.Parse directly on the text, so unknown or null text throws
        /// ArgumentException instead of falling back.
        /// </summary>
        public static SkillCardRarity ToSkillCardRarity(object obj)
        {
            return (SkillCardRarity)Enum.Parse(typeof(SkillCardRarity), ToString(obj));
        }

        public static SkillTarget ToSkillTarget(object obj)
        {
            return (SkillTarget)Enum.Parse(typeof(SkillTarget), ToString(obj));
        }

        public static SkillTargetCategory ToSkillTargetCategory(object obj)
        {
            return (SkillTargetCategory)Enum.Parse(typeof(SkillTargetCategory), ToString(obj));
        }

        public static SkillCategory ToSkillCategory(object obj)
        {
            return (SkillCategory)Enum.Parse(typeof(SkillCategory), ToString(obj));
        }

        public static SkillEffectTracking ToSkillEffectTracking(object obj)
        {
            return (SkillEffectTracking)Enum.Parse(typeof(SkillEffectTracking), ToString(obj));
        }

        public static StraightMovingContactBehaviour ToStraightMovingContactBehaviour(object obj)
        {
            return (StraightMovingContactBehaviour)Enum.Parse(typeof(StraightMovingContactBehaviour), ToString(obj));
        }

        public static SkillDerivativeCondition ToSkillDerivativeCondition(object obj)
        {
            return (SkillDerivativeCondition)Enum.Parse(typeof(SkillDerivativeCondition), ToString(obj));
        }

        /// <summary>
        /// Label matching is an exact, case-sensitive string comparison with no trimming. Any other
        /// text, including null, falls back to Battle, the same member as the first label.
        /// </summary>
        public static QuestType ToQuestType(object obj)
        {
            switch (ToString(obj))
            {
                case "バトル":
                    {
                        return QuestType.Battle;
                    }
                case "スキット":
                    {
                        return QuestType.Skit;
                    }
                default:
                    {
                        return QuestType.Battle;
                    }
            }
        }

        /// <summary>
        /// Five labels map to rule members; anything unmatched becomes Extermination, the same as
        /// the first label.
        /// </summary>
        public static QuestRule ToQuestRule(object obj)
        {
            switch (ToString(obj))
            {
                case "殲滅":
                    {
                        return QuestRule.Extermination;
                    }
                case "収集":
                    {
                        return QuestRule.Collection;
                    }
                case "討伐":
                    {
                        return QuestRule.Deterrence;
                    }
                case "防衛":
                    {
                        return QuestRule.Defense;
                    }
                case "到達":
                    {
                        return QuestRule.Reach;
                    }
                default:
                    {
                        return QuestRule.Extermination;
                    }
            }
        }

        /// <summary>
        /// Unmatched text falls back to Normal.
        /// </summary>
        public static QuestDifficulty ToDifficulty(object obj)
        {
            switch (ToString(obj))
            {
                case "ノーマル":
                    {
                        return QuestDifficulty.Normal;
                    }
                case "ハード":
                    {
                        return QuestDifficulty.Hard;
                    }
                default:
                    {
                        return QuestDifficulty.Normal;
                    }
            }
        }

        /// <summary>
        /// Five category labels, with "PvP" matched in exactly that case; anything else becomes
        /// Story.
        /// </summary>
        public static QuestCategory ToQuestCategory(object obj)
        {
            switch (ToString(obj))
            {
                case "ストーリー":
                    {
                        return QuestCategory.Story;
                    }
                case "追憶":
                    {
                        return QuestCategory.Recollection;
                    }
                case "イベント":
                    {
                        return QuestCategory.Event;
                    }
                case "PvP":
                    {
                        return QuestCategory.PvP;
                    }
                case "デバッグ":
                    {
                        return QuestCategory.Debug;
                    }
                default:
                    {
                        return QuestCategory.Story;
                    }
            }
        }

        /// <summary>
        /// Unlike most tables here, the fallback is a dedicated None member, so missing or unknown
        /// text stays distinguishable from the three real attributes.
        /// </summary>
        public static JankenAttribute ToJanken(object obj)
        {
            switch (ToString(obj))
            {
                case "グー":
                    {
                        return JankenAttribute.Rock;
                    }
                case "チョキ":
                    {
                        return JankenAttribute.Scissors;
                    }
                case "パー":
                    {
                        return JankenAttribute.Paper;
                    }
                default:
                    {
                        return JankenAttribute.None;
                    }
            }
        }

        /// <summary>
        /// Three labels map to Enemy, Allied and All; anything else, including empty, is Neutral.
        /// </summary>
        public static IdentificationFriendOrFoe ToIdentification(object obj)
        {
            switch (ToString(obj))
            {
                case "エネミー":
                    {
                        return IdentificationFriendOrFoe.Enemy;
                    }
                case "味方NPC":
                    {
                        return IdentificationFriendOrFoe.Allied;
                    }
                case "全員と敵対":
                    {
                        return IdentificationFriendOrFoe.All;
                    }
                default:
                    {
                        return IdentificationFriendOrFoe.Neutral;
                    }
            }
        }

        /// <summary>
        /// Six labels are recognised; everything else maps to Unknown.
        /// </summary>
        public static NenAttribute ToNen(object obj)
        {
            switch (ToString(obj))
            {
                case "強化系":
                    {
                        return NenAttribute.Strengthen;
                    }
                case "放出系":
                    {
                        return NenAttribute.Emission;
                    }
                case "操作系":
                    {
                        return NenAttribute.Manipulation;
                    }
                case "変化系":
                    {
                        return NenAttribute.Change;
                    }
                case "具現化系":
                    {
                        return NenAttribute.Materialization;
                    }
                case "特質系":
                    {
                        return NenAttribute.Particularity;
                    }
                default:
                    {
                        return NenAttribute.Unknown;
                    }
            }
        }

        /// <summary>
        /// Eight reward labels; unmatched text falls back to Jenny, the same as the first label.
        /// </summary>
        public static RewardType ToRewardType(object obj)
        {
            switch (ToString(obj))
            {
                case "ジェニー":
                    {
                        return RewardType.Jenny;
                    }
                case "キャラクター":
                    {
                        return RewardType.Character;
                    }
                case "かけら":
                    {
                        return RewardType.CharacterMaterial;
                    }
                case "万能かけら":
                    {
                        return RewardType.UniversalCharacterMaterial;
                    }
                case "スキルカード":
                    {
                        return RewardType.SkillCard;
                    }
                case "強化素材":
                    {
                        return RewardType.Enchant;
                    }
                case "限界突破素材":
                    {
                        return RewardType.MarginalBreak;
                    }
                case "Gストーン":
                    {
                        return RewardType.GStone;
                    }
                default:
                    {
                        return RewardType.Jenny;
                    }
            }
        }

        /// <summary>
        /// Unmatched text falls back to Equip.
        /// </summary>
        public static SkillCardClassification ToSkillCardClassification(object obj)
        {
            switch (ToString(obj))
            {
                case "装備用":
                    {
                        return SkillCardClassification.Equip;
                    }
                case "レベル強化用":
                    {
                        return SkillCardClassification.Level;
                    }
                case "スキル強化用":
                    {
                        return SkillCardClassification.Skill;
                    }
                default:
                    {
                        return SkillCardClassification.Equip;
                    }
            }
        }

        /// <summary>
        /// Unmatched text gives LobbyNpcCategory.None.
        /// </summary>
        public static LobbyNpcCategory ToLobbyNpcCategory(object obj)
        {
            switch (ToString(obj))
            {
                case "クエスト":
                    {
                        return LobbyNpcCategory.Quest;
                    }
                case "PvP":
                    {
                        return LobbyNpcCategory.PvP;
                    }
                default:
                    {
                        return LobbyNpcCategory.None;
                    }
            }
        }

        /// <summary>
        /// Returns null rather than a default day when the text matches none of the seven labels,
        /// which is why the return type is nullable.
        /// </summary>
        public static DayOfWeek? ToDayOfWeek(object obj)
        {
            switch (ToString(obj))
            {
                case "月曜日":
                    {
                        return DayOfWeek.Monday;
                    }
                case "火曜日":
                    {
                        return DayOfWeek.Tuesday;
                    }
                case "水曜日":
                    {
                        return DayOfWeek.Wednesday;
                    }
                case "木曜日":
                    {
                        return DayOfWeek.Thursday;
                    }
                case "金曜日":
                    {
                        return DayOfWeek.Friday;
                    }
                case "土曜日":
                    {
                        return DayOfWeek.Saturday;
                    }
                case "日曜日":
                    {
                        return DayOfWeek.Sunday;
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// The third label and the fallback both give Normal, so unknown text cannot be told apart
        /// from it afterwards.
        /// </summary>
        public static MissionType ToMissionType(object obj)
        {
            switch (ToString(obj))
            {
                case "デイリー":
                    {
                        return MissionType.Daily;
                    }
                case "イベント":
                    {
                        return MissionType.Event;
                    }
                case "ノーマル":
                    {
                        return MissionType.Normal;
                    }
                default:
                    {
                        return MissionType.Normal;
                    }
            }
        }

        /// <summary>
        /// Fifteen condition labels; anything else maps to Unknown.
        /// </summary>
        public static MissionConditionType ToMissionConditionType(object obj)
        {
            switch (ToString(obj))
            {
                case "クエストクリア":
                    {
                        return MissionConditionType.QuestClear;
                    }
                case "マルチプレイ":
                    {
                        return MissionConditionType.MultiPlay;
                    }
                case "カンバン利用":
                    {
                        return MissionConditionType.UsingKanban;
                    }
                case "新規ログイン":
                    {
                        return MissionConditionType.NewLogin;
                    }
                case "通算ログイン":
                    {
                        return MissionConditionType.TotalLogin;
                    }
                case "キャラレベル到達":
                    {
                        return MissionConditionType.ReachingCharacterLevel;
                    }
                case "キャラ限界突破段階到達":
                    {
                        return MissionConditionType.ReachingCharacterMarginalBreak;
                    }
                case "キャラ覚醒段階到達":
                    {
                        return MissionConditionType.ReachingCharacterAwakenLevel;
                    }
                case "スキルカードレベル到達":
                    {
                        return MissionConditionType.ReachingSkillCardLevel;
                    }
                case "マスタリーレベルアップ挑戦":
                    {
                        return MissionConditionType.ChallengeMasteryLevelUp;
                    }
                case "ギルド加入":
                    {
                        return MissionConditionType.JoinGuild;
                    }
                case "自己紹介編集":
                    {
                        return MissionConditionType.EditSelfIntroduction;
                    }
                case "グループ加入":
                    {
                        return MissionConditionType.JoinGroup;
                    }
                case "引き継ぎ設定":
                    {
                        return MissionConditionType.SettingTakeOver;
                    }
                case "ミッション達成":
                    {
                        return MissionConditionType.AchieveMission;
                    }
                default:
                    {
                        return MissionConditionType.Unknown;
                    }
            }
        }
    }
}
