/*
 * Holds one skill card's data as produced by the card deserializer: typed ids, base and max stats,
 * a skill id, three gokui id/point pairs and a grant condition. GetGokuiValues packs the three
 * pairs into an array.
 */
using SolteRex;
using MsgPackType = MsgPack.MessagePackObjectDictionary;
using MsgPackHandler = System.Func<MsgPack.MessagePackObject, object>;

namespace Galvezo
{
    public class SkillCardSetting
    {
        public SkillCardId id;
        public IconID icon;
        public SkillCardRarity rarity;
        public SkillCardClassification classification;
        public SkillCardCategoryId categoryId;
        public HitPoint baseHp;
        public Ap baseAuraPoint;
        public Atk baseAttack;
        public Def baseDefense;
        public HitPoint maxHp;
        public Ap maxAuraPoint;
        public Atk maxAttack;
        public Def maxDefense;
        public SkillID skillId;
        public GokuiId gokui1Id;
        public GokuiPoint gokui1Point;
        public GokuiId gokui2Id;
        public GokuiPoint gokui2Point;
        public GokuiId gokui3Id;
        public GokuiPoint gokui3Point;
        public GrantCondition grantCondition;

        /// <summary>
        /// Always returns three entries in slot order 1, 2, 3. Nothing is filtered, so slots with
        /// an empty id are still included.
        /// </summary>
        public GokuiValue[] GetGokuiValues()
        {
            return new[]
            {
                new GokuiValue() { id = gokui1Id, point = gokui1Point },
                new GokuiValue() { id = gokui2Id, point = gokui2Point },
                new GokuiValue() { id = gokui3Id, point = gokui3Point },
            };
        }
    }
}
