// ReSharper disable once CheckNamespace

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galvezo.Utility
{
    /// <summary>
    /// プレイヤーが遊んだ履歴を管理する
    /// </summary>
    public static class ClientSaveData
    {
        /// <summary>
        /// Passed through the SaveDataKey setter, so the PlayerPrefs key actually used is
        /// "OBT_SaveData".
        /// </summary>
        private const string defaultSaveDataKey = "SaveData";
        private const string defaultSaveDataName = "default";

        /// <summary>
        /// Always holds the prefixed key; only the SaveDataKey setter assigns it.
        /// </summary>
        private static string _saveDataKey;

        /// <summary>
        /// staticクラスのため初期化処理を行う
        /// </summary>
        static ClientSaveData()
        {
            // Key and slot name must be assigned before InitializeSaveData runs, because that call
            // reads SaveDataKey to decide whether a table exists.
            SaveDataKey = defaultSaveDataKey;
            SaveDataName = defaultSaveDataName;
            InitializeSaveData();
        }

        /// <summary>
        /// セーブデータのキー
        /// </summary>
        private static string SaveDataKey
        {
            get { return _saveDataKey; }
            // Every assigned value gets "OBT_" in front and the getter returns the prefixed form,
            // e.g. assigning "SaveData" stores "OBT_SaveData".
            set { _saveDataKey = "OBT_" + value; }
        }

        /// <summary>
        /// セーブデータの名前
        /// </summary>
        public static string SaveDataName { get; set; }

        /// <summary>
        /// セーブデータを初期化する
        /// </summary>
        private static void InitializeSaveData()
        {
            // An existing table is left untouched, so saved slots survive every start; only a
            // missing key gets an empty table written.
            if (PlayerPrefs.HasKey(SaveDataKey) == true)
                return;

            // Outer keys are slot names (SaveDataName), inner keys are ClientSaveDataKey names
            // mapped to boxed values.
            Dictionary<string, Dictionary<string, object>> dictionaryObject =
                new Dictionary<string, Dictionary<string, object>>();

            PlayerPrefsExtension.SetDictionary(SaveDataKey, dictionaryObject);
        }

        /// <summary>
        /// セーブデータを読み込む
        /// </summary>
        private static Dictionary<string, object> GetSaveData()
        {
            Dictionary<string, Dictionary<string, object>> tableData =
                PlayerPrefsExtension.GetDictionary<string, Dictionary<string, object>>(SaveDataKey);

            // A slot that was never written yields a new empty dictionary, which is not stored
            // until SetSaveData writes it.
            if (tableData.ContainsKey(SaveDataName) == true)
            {
                return tableData[SaveDataName];
            }

            return new Dictionary<string, object>();
        }
        
        /// <summary>
        /// セーブデータを保存する
        /// </summary>
        private static void SetSaveData(Dictionary<string, object> dict)
        {
            // The whole table is read again and only this slot's entry is replaced, so other slots
            // under the same key are written back unchanged.
            Dictionary<string, Dictionary<string, object>> table =
                PlayerPrefsExtension.GetDictionary<string, Dictionary<string, object>>(SaveDataKey);

            table[SaveDataName] = dict;
            PlayerPrefsExtension.SetDictionary<string, Dictionary<string, object>>(SaveDataKey, table);
        }

        /// <summary>
        /// 全てのセーブ先の名前
        /// </summary>
        /// <returns></returns>
        public static List<string> AllSaveDataNames()
        {
            // Lists every slot stored under the key, not just the current SaveDataName.
            return PlayerPrefsExtension.GetDictionary<string, Dictionary<string, object>>(SaveDataKey).Keys.ToList();
        }

        /// <summary>
        /// セーブしていた記録を全て消去する
        /// </summary>
        public static void DeleteAll()
        {
            Dictionary<string, Dictionary<string, object>> tableData =
                PlayerPrefsExtension.GetDictionary<string, Dictionary<string, object>>(SaveDataKey);

            // Only the slot named by SaveDataName is removed; other slots in the table remain.
            tableData.Remove(SaveDataName);
            PlayerPrefsExtension.SetDictionary(SaveDataKey, tableData);

            InitializeSaveData();
        }

        /// <summary>
        /// 指定したキーの記録を消去する
        /// </summary>
        /// <param name="key"></param>
        public static void DeleteKey(ClientSaveDataKey key)
        {
            Dictionary<string, object> data = GetSaveData();

            // Entries are keyed by the enum member's ToString name, so renaming a
            // ClientSaveDataKey member leaves data under the old name unreachable.
            data.Remove(key.ToString());
            SetSaveData(data);
        }

        /// <summary>
        /// 指定したキーが記録に含まれるか
        /// </summary>
        public static bool HasKey(ClientSaveDataKey key)
        {
            Dictionary<string, object> data = GetSaveData();

            return data.ContainsKey(key.ToString());
        }

        public static void Save()
        {
            // The setters only go through PlayerPrefsExtension; this call asks Unity to write
            // pending PlayerPrefs changes to disk.
            PlayerPrefs.Save();
        }

        #region Setter

        public static void SetInt(ClientSaveDataKey key, int value)
        {
            // Each setter is a full read-modify-write of the table: load the slot, replace one
            // entry, store the whole table again.
            AddRawSaveData(key, value);
        }

        public static void SetLong(ClientSaveDataKey key, long value)
        {
            AddRawSaveData(key, value);
        }

        public static void SetFloat(ClientSaveDataKey key, float value)
        {
            AddRawSaveData(key, value);
        }

        public static void SetString(ClientSaveDataKey key, string value)
        {
            AddRawSaveData(key, value);
        }

        public static void SetBool(ClientSaveDataKey key, bool value)
        {
            AddRawSaveData(key, value);
        }

		#endregion

        #region Getter

        public static int GetInt(ClientSaveDataKey key, int defaultValue = 0)
        {
            // GetRawSaveData casts the stored object with (T), and unboxing succeeds only when the
            // value's runtime type is exactly T, so a boxed int read as long throws
            // InvalidCastException.
            return GetRawSaveData(key, defaultValue);
        }
        
        public static long GetLong(ClientSaveDataKey key, long defaultValue = 0)
        {
            return GetRawSaveData(key, defaultValue);
        }

        public static float GetFloat(ClientSaveDataKey key, float defaultValue = 0)
        {
            return GetRawSaveData(key, defaultValue);
        }

        public static string GetString(ClientSaveDataKey key, string defaultValue = "")
        {
            return GetRawSaveData(key, defaultValue);
        }

        public static bool GetBool(ClientSaveDataKey key, bool defaultValue = false)
        {
            return GetRawSaveData(key, defaultValue);
        }

        #endregion

        #region Serialized Setter

        public static void SetData<T>(ClientSaveDataKey key, T data)
        {
            // JsonUtility writes the object's serializable fields as a JSON string, which is
            // stored like any string entry and read back by GetData.
            string json = JsonUtility.ToJson(data);
            AddRawSaveData(key, json);
        }

        #endregion

        #region Serialized Getter

        public static bool GetData<T>(ClientSaveDataKey key, out T result)
        {
            // A missing key comes back as the empty string, which the next check treats as no
            // data.
            string json = GetRawSaveData(key, string.Empty);

            if (string.IsNullOrEmpty(json))
            {
                result = default(T);
                return false;
            }

            // A JSON parse failure is turned into a false return with a default result instead of
            // an exception.
            try
            {
                result = JsonUtility.FromJson<T>(json);
            }
            catch
            {
                result = default(T);
                return false;
            }

            return true;
        }

        #endregion

        #region Raw Setter/Getter
        
        /// <summary>
        /// The default value is returned only when the key is absent from the current slot.
        /// </summary>
        private static T GetRawSaveData<T>(ClientSaveDataKey key, T defaultValue)
        {
            Dictionary<string, object> data = GetSaveData();

            if (data.ContainsKey(key.ToString()) == true)
                return (T)data[key.ToString()];

            return defaultValue;
        }

        private static void AddRawSaveData<V>(ClientSaveDataKey key, V value)
        {
            Dictionary<string, object> data = GetSaveData();

            // The indexer overwrites an existing entry or adds a new one, so setting the same key
            // twice keeps the last value.
            data[key.ToString()] = value;
            SetSaveData(data);
        }

        #endregion
    }
}
