/*
 * Typed readers for a Dictionary<string, object> whose integers are stored as boxed long. Each
 * TryGet method reports whether the key exists and casts the stored value. Each GetOrDefault
 * method uses its default only when the key is missing.
 */
using System.Collections.Generic;

namespace QuateMex.Impl
{
    /// <summary>
    /// より型安全にDictionary参照するための拡張クラス。
    /// </summary>
    public static class LinkDictionaryExtensions
    {
        /// <summary>
        /// Returns true for a key stored with null, giving a null value. A stored value of another
        /// type makes the cast throw InvalidCastException.
        /// </summary>
        public static bool TryGetDictionary(this Dictionary<string, object> data, string key, out Dictionary<string, object> value)
        {
            object rawValue = null;
            var ret = data.TryGetValue(key, out rawValue);
            value = rawValue == null ? null : (Dictionary<string, object>)rawValue;
            return ret;
        }

        public static Dictionary<string, object> GetDictionaryOrDefault(this Dictionary<string, object> data, string key, Dictionary<string, object> defaultValue = null)
        {
            Dictionary<string, object> val;
            // A key that is present with a null value yields null, not defaultValue.
            return TryGetDictionary(data, key, out val) ? val : defaultValue;
        }

        public static bool TryGetString(this Dictionary<string, object> data, string key, out string value)
        {
            object rawValue = null;
            var ret = data.TryGetValue(key, out rawValue);
            value = rawValue == null ? null : (string)rawValue;
            return ret;
        }

        public static string GetStringOrDefault(this Dictionary<string, object> data, string key, string defaultValue = null)
        {
            string val;
            return TryGetString(data, key, out val) ? val : defaultValue;
        }

        public static bool TryGetInt(this Dictionary<string, object> data, string key, out int value)
        {
            object rawValue = null;
            var ret = data.TryGetValue(key, out rawValue);
            // Unboxes as long first, so 42L becomes 42. A boxed int or double makes the unboxing
            // throw InvalidCastException.
            value = rawValue == null ? 0 : (int)(long)rawValue;
            return ret;
        }

        public static int GetIntOrDefault(this Dictionary<string, object> data, string key, int defaultValue)
        {
            int val;
            return TryGetInt(data, key, out val) ? val : defaultValue;
        }

        public static bool TryGetBool(this Dictionary<string, object> data, string key, out bool value)
        {
            object rawValue = null;
            var ret = data.TryGetValue(key, out rawValue);
            // A null stored value reads as false while the method still returns true.
            value = rawValue == null ? false : (bool)rawValue;
            return ret;
        }

        public static bool GetBoolOrDefault(this Dictionary<string, object> data, string key, bool defaultValue = false)
        {
            bool val;
            return TryGetBool(data, key, out val) ? val : defaultValue;
        }
    }
}
