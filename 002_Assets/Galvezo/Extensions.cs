/*
 * Extension helpers that answer game-rule questions from shared settings and fixed tables. The
 * character and skill-card methods read limit and battle settings through the Locator singleton,
 * so it must be set up before they are used. The reward methods first look the reward type up in a
 * static table and fall back to a rule based on the passed id.
 */
namespace Galvezo
{
    using System.Collections.Generic;
    using SolteRex;
    using Network.Rpc;
    using Utility;

    public static class Extensions
    {
        /// <summary>
        /// キャラクターが持つ制限解放段階から、現在の制限レベルを返す
        /// </summary>
        public static int GetLimitLevel(this Network.Rpc.Character character)
        => Singleton<Locator>.Instance.LimitLevel.GetLimitLevel(character.LimitBreakingLevel);

        /// <summary>
        /// キャラクターが持つ制限解放段階から、制限を解放できるかを返す
        /// </summary>
        public static bool IsLimitBreak(this Network.Rpc.Character character)
        => Singleton<Locator>.Instance.LimitLevel.IsLimitBreak(character.LimitBreakingLevel + 1);

        /// <summary>
        /// Normal cards take their maximum level from the battle setting; limit-break kinds and any
        /// other classification return 1.
        /// </summary>
        public static int GetLimitLevel(this SkillCardClassification cardClassification)
        {
            switch (cardClassification)
            {
                // 通常の場合は設定から取得する
                case SkillCardClassification.Normal:
                    return Singleton<Locator>.Instance.General.BattleSetting.SkillCardMaxLevel;

                // 通常以外は強化レベル1で固定なので少し冗長的に1を返す
                case SkillCardClassification.LimitBreak:
                case SkillCardClassification.LimitBreakSpecial:
                    return 1;
            }
            
            return 1;
        }
        
        /// <summary>
        /// 報酬タイプに対応する報酬画像のアイコンIDを返します
        /// </summary>
        public static IconID GetIconId(this RewardType type, RewardID id)
        {
            // 指定した報酬タイプのアイコンIDを返す
            if (RewardIconIds.ContainsKey(type))
            {
                // Types in the fixed table use its icon regardless of the id passed.
                return RewardIconIds[type];
            }

            switch (type)
            {
                // マスタに画像がない場合
                case RewardType.LinkedItem:
                case RewardType.ItemPack:
                    // These types have no icon rule, so asking for one throws
                    // NotSupportedException.
                    throw new System.NotSupportedException();

                // 報酬IDとアイコンIDは「Icon_ + ID」に置き換えられるので、
                // それが条件に合わなかったら間違い
                default:
                    // Other types build the icon id from the reward id; an id value of "ABC"
                    // yields "Icon_ABC".
                    return new IconID("Icon_" + id.Value);
            }
        }

        /// <summary>
        /// 報酬タイプに対応するメッセージのキーを返します
        /// </summary>
        public static string GetMessageKey(this RewardType type, string id)
        {
            // 指定した報酬タイプのメッセージIDを返す
            if (RewardMessageIds.ContainsKey(type))
            {
                return RewardMessageIds[type];
            }

            // Types missing from the table use the caller's id unchanged as the message key.
            return id;
        }

        /// <summary>
        /// The static tables are filled once when the class initializes, before any method reads
        /// them; the icon and message tables cover the same three reward types.
        /// </summary>
        private static readonly Dictionary<RewardType, IconID> RewardIconIds =
            new Dictionary<RewardType, IconID>
            {
                // ジェニー
                {
                    RewardType.Zeny,
                    new IconID("Icon_Jenny_00001_l")
                },
                
                // ジェム
                {
                    RewardType.PremiumCurrency,
                    new IconID("Icon_GStone_00001_l")
                },
                
                // かけらアイテム
                {
                    RewardType.PiecePack,
                    new IconID("Icon_UniversalPiece_00001_l")
                },
            };
        
        private static readonly Dictionary<RewardType, string> RewardMessageIds =
            new Dictionary<RewardType, string>
            {
                // ジェニー
                {
                    RewardType.Zeny,
                    "Jenny"
                },
                
                // ジェム
                {
                    RewardType.PremiumCurrency,
                    "Gstone"
                },
                
                // かけらアイテム
                {
                    RewardType.PiecePack,
                    "UniversalPiece"
                },
            };
    }
}
