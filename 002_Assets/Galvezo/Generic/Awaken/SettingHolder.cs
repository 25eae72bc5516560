/*
 * Holds awaken settings by level and answers both the highest defined level and lookups of a
 * single level.
 */
namespace Galvezo.Generic.Awaken
{
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// キャラクターの覚醒の設定
    /// </summary>
    public class SettingHolder : AbstractKeyValueSettingHolder<int, CharacterAwakenSetting>
    {
        public SettingHolder(string key) : base(key, new Deserializer())
        {
        }

        /// <summary>
        /// マスタに設定されてる最大覚醒レベルを返す
        /// </summary>
        public int MaxLevel
        {
            // Takes the largest key; with nothing loaded, Max on an empty key set throws
            // InvalidOperationException.
            get { return Cache.Keys.Max(); }
        }

        /// <summary>
        /// 覚醒レベルを指定してマスタの内容を返す
        /// </summary>
        public CharacterAwakenSetting GetOrDefault(int level)
        {
            if (!Cache.ContainsKey(level))
            {
                // Every undefined level logs an error and yields null.
                Debug.LogErrorFormat("{0} -> 定義されていない覚醒レベルです。", level);
                return null;
            }

            return Cache[level];
        }
    }
}
