/*
 * Adds a lookup to any IDictionary that returns the stored value for a key, or the value type's
 * default (null for references, 0 for numbers) when the key is absent, instead of throwing.
 */
namespace Galvezo
{
    using System.Collections.Generic;

    public static class DictionaryExtensions
    {
        /// <summary>
        /// KeyValuePairのKeyが存在していればValueを返し、存在しない場合はValueのデフォルト値を返します
        /// </summary>
        public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            if (dictionary.ContainsKey(key))
            {
                return dictionary[key];
            }
            
            return default(TValue);
        }
    }
}
