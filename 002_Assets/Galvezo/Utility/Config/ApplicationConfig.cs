using System.Collections.Generic;
using com.adjust.sdk;
using UnityEngine;

namespace Galvezo.Utility.Config
{
    /// <summary>
    /// ScriptableObject holding per-build settings for asset bundles, server selection, the API URL
    /// and the SmartBeat, GrowthPush and Adjust SDKs; public fields are edited in the inspector and
    /// not checked here.
    /// </summary>
    public class ApplicationConfig : ScriptableObject
    {
        /// <summary>
        /// AssetBundle. アセットキー.
        /// </summary>
        public string AssetsKey;

        /// <summary>
        /// AssetBundle. 追加アセットキー.
        /// </summary>
        public string AssetsVector;
        
        /// <summary>
        /// サーバー設定選択を利用するか
        /// </summary>
        public bool  serverSelect;

        /// <summary>
        /// API URL.
        /// </summary>
        public string apiUrl;

        public bool smartBeatEnabled;
        public string smartBeatApiKey;

        /// <summary>
        /// Push機能を有効にするか.
        /// </summary>
        public bool pushEnabled;

        /// <summary>
        /// GrowthPush. AppId.
        /// </summary>
        public string growthPushApplicationId;
        
        /// <summary>
        /// GrowthPush. Credential.
        /// </summary>
        public string growthPushCredentialId;
        
        /// <summary>
        /// GrowthPush. Sender Id.
        /// </summary>
        public string growthPushSenderId;
        
        /// <summary>
        /// Adjust機能を有効にするか
        /// </summary>
        public bool adjustEnabled;
        
        /// <summary>
        /// Adjustのログレベル
        /// </summary>
        public AdjustLogLevel adjustLogLevel;
        
        /// <summary>
        /// Android用ビルド設定
        /// </summary>
        public string adjustAppToken;

        /// <summary>
        /// iOS用ビルドイベント設定
        /// </summary>
        public List<AdjustTokenPair> adjustTokenPairs;
    }
}
