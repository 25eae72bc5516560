/*
 * Parses a JSON array of normal strengthening materials into a dictionary keyed by material ID,
 * keeping each one's message ID, gold cost and experience points granted.
 */
using System;
using System.Collections.Generic;

namespace Galvezo.Generic.Strengthening
{
    /// <summary>
    /// ノーマル素材のデシリアライザ
    /// </summary>
    internal class NormalMaterialDeserializer : IDeserializer<Dictionary<string, StrengtheningMaterialSetting>>
    {
        /// <summary>
        /// Stringからノーマル素材情報を取得する
        /// </summary>
        public Dictionary<string, StrengtheningMaterialSetting> Deserialize(string text)
        {
            var data = JsonHelper.FromJson<Material>(text);
            // Capacity is the row count, an upper bound once repeated IDs merge.
            var dictionary = new Dictionary<string, StrengtheningMaterialSetting>(data.Length);
            for (int i = 0; i < data.Length; i++)
            {
                var id = data[i].id;
                // Index assignment rather than Add, so a repeated ID overwrites the earlier row
                // instead of throwing; a null ID still throws, since Dictionary keys cannot be
                // null.
                dictionary[id] = new StrengtheningMaterialSetting()
                {
                    id = id,
                    messageId = data[i].messageId,
                    needsGold = data[i].needsGold,
                    obtainableExperiencePoint = data[i].obtainableExperiencePoint,
                };
            }
            return dictionary;
        }

        /// <summary>
        /// Json配列要素用の構造体
        /// 構造体のメンバ名はjsonファイルのフィールド名と一致させること
        /// </summary>
        [Serializable]
        private struct Material
        {
            public string id;
            public string messageId;
            public int needsGold;
            public int obtainableExperiencePoint;
        }
    }
}
