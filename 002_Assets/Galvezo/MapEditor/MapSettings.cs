/*
 * Keeps a list of named shadow presets that is saved in the asset, and looks each one up by exact
 * name. The constructor seeds a preset named by defaultSettingID. AddSetting skips any name that
 * is already present, so names stay unique as long as presets are added through it. GetSetting
 * returns the first match or null, and RemoveSetting passes that result straight to List.Remove.
 * ApplySetting passes a preset's ShadowProperty to a new ShadowProperty.Applier, which finds the
 * scene's shadow components and writes the values into them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo
{
    namespace MapEditor
    {
        /// <summary>
        /// マップ設定
        /// </summary>
        public class MapSettings : ScriptableObject
        {
            /// <summary>
            /// マップ設定が保存されているアセットバンドルパス
            /// </summary>
            public const string assetBundlePath = "settings/map/";

            /// <summary>
            /// デフォルトのマップ設定のID
            /// </summary>
            public const string defaultSettingID = "default"; 

            /// <summary>
            /// プロパティ
            /// </summary>
            [Serializable]
            public class Property
            {
                /// <summary>
                /// プリセット名
                /// </summary>
                public string name;
                
                /// <summary>
                /// 影のプロパティ群
                /// </summary>
                public ShadowProperty shadow;
            }

            /// <summary>
            /// This list is serialized, so presets are stored in the asset. The field initializer
            /// runs before the constructor body, so the list already exists when the constructor
            /// calls AddSetting.
            /// </summary>
            [SerializeField]
            private List<Property> _settings = new List<Property>();

            /// <summary>
            /// デフォルトの設定を登録する
            /// </summary>
            public MapSettings()
            {
                // This runs on every construction. AddSetting's duplicate check keeps a second
                // "default" entry from being added.
                AddSetting(defaultSettingID);
            }
            
            /// <summary>
            /// シーン設定との対応関係
            /// </summary>
            public List<Property> settings { get { return _settings; } }

            /// <summary>
            /// 引数のidからSceneSettingsを取得する
            /// </summary>
            /// <param name="settingID">設定対象になるSceneSettingsのid</param>
            /// <returns>引数に紐づくシーン設定、ない場合はnullを返す</returns>
            public Property GetSetting(string settingID)
            {
                // A linear search by name. If entries with the same name were added directly
                // through the settings list, only the first one is returned.
                return settings.Find(x => x.name == settingID);
            }

            /// <summary>
            /// 引数のidに該当するシーン設定が存在するかを返す
            /// </summary>
            /// <param name="settingID">引数に紐づくシーン設定、ない場合はnull</param>
            /// <returns>存在するならtrue, 存在しないならfalse</returns>
            public bool ExistsSetting(string settingID)
            {
                return settings.Exists(x => x.name == settingID);
            }

            /// <summary>
            /// 新しい設定を登録
            /// </summary>
            /// <param name="settingID">設定対象になるSceneSettingsのid</param>
            public void AddSetting(string settingID)
            {
                // A duplicate name is ignored without any error, and the existing preset keeps its
                // values.
                if (ExistsSetting(settingID)) return;

                var setting = new Property();
                setting.name = settingID;
                // Each new preset starts from ShadowProperty's field defaults: angle (-50, 30),
                // distance 8, orthographic, softness 1, black, transparency 0.5.
                setting.shadow = new ShadowProperty();
                settings.Add(setting);
            }

            /// <summary>
            /// 設定の削除
            /// </summary>
            /// <param name="settingID">設定対象になるSceneSettingsのid</param>
            public void RemoveSetting(string settingID)
            {
                // An unknown id makes GetSetting return null, and List.Remove(null) only matches a
                // null entry, so usually nothing is removed.
                settings.Remove(GetSetting(settingID));
            }

            /// <summary>
            /// 設定の適応
            /// </summary>
            /// <param name="setting">適応する設定</param>
            public void ApplySetting(Property setting)
            {
                if (setting == null) return;

                // 影の設定を反映
                var applier = new ShadowProperty.Applier();

                // A new Applier is created on each call, so the GameObject.Find lookup inside it
                // is repeated every time a preset is applied.
                applier.ApplyToScene(setting.shadow);
            }
        }
    }
}
