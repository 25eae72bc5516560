/*
 * Stores objects that PlayerPrefs cannot hold. Saving serializes them with BinaryFormatter,
 * encodes the bytes as Base64 and saves the text with PlayerPrefs.SetString; loading reverses
 * those steps. Both directions first check that the type is marked serializable; if it is not,
 * saving logs an error and does nothing, and loading logs an error and returns default. The
 * dictionary methods are thin wrappers, and the dictionary loader turns a missing entry into an
 * empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace Galvezo.Utility
{
    /// <summary>
    /// PlayerPrefsが対応していない型の情報をキー-バリューデータベースに
    /// 保存するための拡張メソッド
    /// </summary>
    public static class PlayerPrefsExtension
    {
        /// <summary>
        /// Dictionaryを保存する
        /// </summary>
        /// <typeparam name="K">キーの型</typeparam>
        /// <typeparam name="V">バリューの型</typeparam>
        /// <param name="key">キー</param>
        /// <param name="value">バリュー</param>
        public static void SetDictionary<K, V>(string key, Dictionary<K, V> value)
        {
            SetSerializableObject(key, value);
        }

        /// <summary>
        /// シリアライズ可能なクラスを保存する
        /// </summary>
        /// <typeparam name="T">クラスの型</typeparam>
        /// <param name="key">キー</param>
        /// <param name="value">バリュー</param>
        public static void SetSerializableObject<T>(string key, T value) where T : new()
        {
            if (!typeof(T).IsSerializable)
            {
                Debug.LogErrorFormat("{0} is not serializable.", typeof(T).Name);
                return;
            }
            var str = Serialize(value);
            // PlayerPrefs keeps this value in memory until PlayerPrefs.Save runs or the
            // application quits normally.
            PlayerPrefs.SetString(key, str);
        }

        /// <summary>
        /// Dictionaryをロードする
        /// </summary>
        /// <typeparam name="K">キーの型</typeparam>
        /// <typeparam name="V">バリューの型</typeparam>
        /// <param name="key">キー</param>
        /// <returns>Dictionary</returns>
        public static Dictionary<K, V> GetDictionary<K, V>(string key)
        {
            var value = GetSerializableObject<Dictionary<K, V>>(key);
            if (value == null)
            {
                // A missing key, or stored data of another type, comes back as null, so callers
                // always get a usable dictionary.
                return new Dictionary<K, V>();
            }
            return value;
        }

        /// <summary>
        /// シリアライズ可能なクラスをロードする
        /// </summary>
        public static T GetSerializableObject<T>(string key) where T : new()
        {
            if (!typeof(T).IsSerializable)
            {
                Debug.LogErrorFormat("{0} is not serializable.", typeof(T).Name);
                return default(T);
            }
            if (PlayerPrefs.HasKey(key))
            {
                return Deserialize<T>(PlayerPrefs.GetString(key));
            }
            return default(T);
        }

        private static string Serialize<T>(T obj)
        {
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, obj);

            return Convert.ToBase64String(stream.GetBuffer());
        }

        private static T Deserialize<T>(string str)
        {
            var formatter = new BinaryFormatter();
            var deserializeStream = new MemoryStream(Convert.FromBase64String(str));

            var obj = formatter.Deserialize(deserializeStream);
            // If the value was saved as a different type, the result is default(T) rather than an
            // exception. A string that is not valid Base64 still throws from FromBase64String.
            return obj is T ? (T)obj : default(T);
        }
    }
}
