/*
 * Parses a JSON array of limit break cost rows into LevelUpCostSetting entries, one per row in
 * file order. Each entry carries the rarity, the limit break level, the counts of four material
 * sizes and the gold needed.
 */
using System;
using System.Collections.Generic;
using SolteRex;

namespace Galvezo.Generic.Strengthening
{
    /// <summary>
    /// 限界突破コストのデシリアライザ
    /// </summary>
    internal class LimitBreakCostDeserianlser : IDeserializer<List<LevelUpCostSetting>>
    {
        /// <summary>
        /// Stringから限界突破コスト情報を取得する
        /// </summary>
        public List<LevelUpCostSetting> Deserialize(string text)
        {
            var data = JsonHelper.FromJson<Cost>(text);
            var list = new List<LevelUpCostSetting>(data.Length);
            for (int i = 0; i < data.Length; i++)
            {
                // Rarity in the JSON is lowered by one before the enum cast, so rarity 1 becomes
                // (CharacterRarity)0 and rarity 3 becomes (CharacterRarity)2; the value is not
                // range-checked.
                list.Add(new LevelUpCostSetting()
                {
                    rarity = (CharacterRarity)(data[i].rarity - 1),
                    limitBreakLevel = data[i].limitBreakingLevel,
                    needSmallMaterial = data[i].smallMaterial,
                    needMediumMaterial = data[i].mediumMaterial,
                    needLargeMaterial = data[i].largeMaterial,
                    needSpecialMaterial = data[i].specialMaterial,
                    needGold = data[i].gold,
                });
            }
            return list;
        }

        /// <summary>
        /// Json配列要素用の構造体
        /// 構造体のメンバ名はjsonファイルのフィールド名と一致させること
        /// </summary>
        [Serializable]
        private struct Cost
        {
            public int rarity;
            /// <summary>
            /// Read from the limitBreakingLevel key and stored as limitBreakLevel.
            /// </summary>
            public int limitBreakingLevel;
            public int smallMaterial;
            public int mediumMaterial;
            public int largeMaterial;
            public int specialMaterial;
            public int gold;
        }
    }
}
