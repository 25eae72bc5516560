/*
 * Holds the store product settings parsed by StoreProductDesirializer and exposes the cached list
 * itself as Settings, in the order the JSON gave.
 */
using System.Collections.Generic;

namespace Galvezo.Generic.StoreProduct
{
    /// <summary>
    /// ストア商品の設定値を管理するクラス
    /// </summary>
    public class StoreProductSettingHolder : AbstractListSettingHolder<StoreProductSetting>
    {
        /// <summary>
        /// 全ストア商品設定
        /// </summary>
        public List<StoreProductSetting> Settings => Cache;

        public StoreProductSettingHolder(string key) : base(key, new StoreProductDesirializer()) {}
    }
}
