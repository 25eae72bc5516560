/*
 * Turns a JSON array of store products into a list of StoreProductSetting. Each element becomes
 * one entry, in file order, carrying the product ID, the paid and free stone counts, and separate
 * App Store and Google Play prices.
 */
using System;
using System.Collections.Generic;

namespace Galvezo.Generic.StoreProduct
{
    /// <summary>
    /// ストア商品のデシリアライザ
    /// </summary>
    public class StoreProductDesirializer : IDeserializer<List<StoreProductSetting>>
    {
        /// <summary>
        /// Stringからストア商品リストを取得する
        /// </summary>
        public List<StoreProductSetting> Deserialize(string text)
        {
            var data = JsonHelper.FromJson<StoreProduct>(text);
            // Sized to the array length because each element yields exactly one setting and
            // nothing is filtered or merged.
            var list = new List<StoreProductSetting>(data.Length);
            for (int i = 0; i < data.Length; i++)
            {
                list.Add(new StoreProductSetting()
                {
                    ProductId = data[i].id,
                    PaidGStoneCount = data[i].paidGStoneCount,
                    FreeGStoneCount = data[i].freeGStoneCount,
                    AppStorePrice = data[i].appStorePrice,
                    GooglePlayPrice = data[i].googlePlayPrice,
                });
            }
            return list;
        }

        /// <summary>
        /// Json配列要素用の構造体
        /// 構造体のメンバ名はjsonファイルのフィールド名と一致させること
        /// </summary>
        [Serializable]
        public struct StoreProduct
        {
            /// <summary>
            /// Copied into ProductId; repeated IDs stay as separate entries.
            /// </summary>
            public string id;
            public int paidGStoneCount;
            public int freeGStoneCount;
            public int appStorePrice;
            public int googlePlayPrice;
        }
    }
}
