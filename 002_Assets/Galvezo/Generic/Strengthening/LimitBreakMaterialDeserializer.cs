/*
 * Parses a JSON array of limit break materials into LimitBreakMaterialSetting entries, one per
 * element in file order. The nen type text becomes both an attribute and a special flag, and the
 * size text becomes a MaterialSize.
 */
using System;
using System.Collections.Generic;
using SolteRex;

namespace Galvezo.Generic.Strengthening
{
    /// <summary>
    /// 限界突破素材のデシリアライザ
    /// </summary>
    internal class LimitBreakMaterialDeserialiser : IDeserializer<List<LimitBreakMaterialSetting>>
    {
        /// <summary>
        /// A row is flagged special only when its nenType equals this text exactly; the same text
        /// is still passed to ToNen.
        /// </summary>
        private static readonly string specialMaterial = "特殊素材";

        /// <summary>
        /// Stringから限界突破素材情報を取得する
        /// </summary>
        public List<LimitBreakMaterialSetting> Deserialize(string text)
        {
            var data = JsonHelper.FromJson<Material>(text);
            var list = new List<LimitBreakMaterialSetting>(data.Length);
            for (int i = 0; i < data.Length; i++)
            {
                list.Add(new LimitBreakMaterialSetting()
                {
                    id = data[i].id,
                    special = data[i].nenType == specialMaterial,
                    nenAttribute = Deserializer.ToNen(data[i].nenType),
                    size = ToMaterialSize(data[i].size),
                });
            }
            return list;
        }

        /// <summary>
        /// Maps the four size labels to Small, Medium, Large and Special; null, empty or any other
        /// text gives Unknown rather than failing.
        /// </summary>
        private static MaterialSize ToMaterialSize(string type)
        {
            if (string.IsNullOrEmpty(type))
            {
                return MaterialSize.Unknown;
            }
            switch (type)
            {
                case "小": return MaterialSize.Small;
                case "中": return MaterialSize.Medium;
                case "大": return MaterialSize.Large;
                case "特殊": return MaterialSize.Special;
                default: return MaterialSize.Unknown;
            }
        }

        /// <summary>
        /// Json配列要素用の構造体
        /// 構造体のメンバ名はjsonファイルのフィールド名と一致させること
        /// </summary>
        [Serializable]
        private struct Material
        {
            public string id;
            public string nenType;
            public string size;
        }
    }
}
