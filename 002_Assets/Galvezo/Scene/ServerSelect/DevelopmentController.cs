/*
 * Drives a development server-select screen that picks a server address, save slot, user name and
 * options, then stores them before leaving. Default addresses come from SceneShared first, then
 * saved client data, then a resources asset, then the built-in constants. Each time SaveDataInput
 * reports a save-slot change, UpdateParameter refills the address selector and the name field.
 * Every exit path calls SaveAddress first. SaveAddress applies the selected hosts to NetworkHost
 * and keeps them in SceneShared, where GetDefaultAddress looks first. It also writes them to
 * client save data when the saving toggle is on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
using Galvezo.Api;
using Galvezo.Utility;
using Galvezo.Utility.Config;
using Galvezo.UI.WebView;

namespace Galvezo.Scene.ServerSelect
{
    public class DevelopmentController : MonoBehaviour
    {
        public const string defaultCacheServerHost = "203.0.113.10";
        public const int defaultCacheServerPort = 8001;
        
        public const string defaultAPIServerHost = "203.0.113.10";
        public const int defaultAPIServerPort = 8080;
        
        public const string defaultAssetBundleServerHost = "203.0.113.10";
        public const int defaultAssetBundleServerPort = 80;

        [SerializeField]
        ConnectionServerList serverPresetList;

        [SerializeField]
        SaveDataInput saveDataInput;

        [SerializeField]
        AddressSelector addressSelector;

        [SerializeField]
        Toggle savingCheck;

        [SerializeField]
        InputField nameInput;

        [SerializeField]
        Toggle dataReset;

        [SerializeField]
        Toggle tutorialSkip;

        void Awake()
        {
            Locator.Instance.Message.LoadEmbeddedSetting();
            // The handler is subscribed before Initialize, because Initialize may raise
            // onChangeSaveData itself and UpdateParameter must receive that first call.
            saveDataInput.onChangeSaveData += UpdateParameter;
            saveDataInput.Initialize();
            WebViewUrlHolder.Load();
        }

        void OnDestroy()
        {
            saveDataInput.onChangeSaveData -= UpdateParameter;
        }

        void UpdateParameter()
        {
            // Runs after each save-slot change. The name field is overwritten only when a stored
            // user name exists; otherwise the typed text stays.
            addressSelector.SetAddress(GetDefaultAddress(), serverPresetList);
            // プレイヤー名の挿入
            if (ClientSaveData.HasKey(ClientSaveDataKey.UserName))
            {
                nameInput.text = ClientSaveData.GetString(ClientSaveDataKey.UserName, string.Empty);
            }
        }

        void SaveAddress()
        {
            var addresses = addressSelector.SelectHostData;
            NetworkHost.SetAddress(addresses);
            SetAddressInShared(addresses);
            if (savingCheck.isOn)
            {
                SaveAddress(addresses);
            }
        }

        public void Login()
        {
            // Skipping the tutorial needs a user name, so when the name is empty Login stops here
            // with a warning and changes nothing.
            if (tutorialSkip.isOn && string.IsNullOrEmpty(nameInput.text))
            {
                Debug.LogWarning("チュートリアルをスキップする場合はユーザー名を入力してください。");
                return;
            }
            this.SaveAddress();

            // ユーザー名の保存
            ClientSaveData.SetString(ClientSaveDataKey.UserName, nameInput.text);
            ClientSaveData.Save();

            // キャラクターリセットフラグをシーン間共有情報に保存
            SceneShared.Instance.Set(SceneSharedKey.DebugCharacterReset, dataReset.isOn);
            SceneShared.Instance.Set(SceneSharedKey.TutorialSkip, tutorialSkip.isOn);

            if (dataReset.isOn)
            {
                // セーブデータのデータを削除
                ClientSaveData.DeleteAll();
            }

            // まずホストを叩きに行くが、このコネクション問題が再起前提なのでリトライしない
            new GetSystemGuideRequest()
            .Send()
            .Subscribe(_ => LoadTitle()).AddTo(gameObject);
        }

        /// <summary>
        /// Opens the map viewer directly with the chosen address, without login or the system guide
        /// request.
        /// </summary>
        public void TransitionMapViewer()
        {
            this.SaveAddress();
            SceneManager.LoadScene("MapViewer");
        }

        /// <summary>
        /// Runs only after the system guide request succeeds. SaveAddress is called again, so any
        /// edits made while waiting are applied before Title loads.
        /// </summary>
        void LoadTitle()
        {
            this.SaveAddress();
            SceneManager.LoadScene("Title");
        }

        /// <summary>
        /// Clears all PlayerPrefs and drops the shared address, so GetDefaultAddress falls back
        /// past SceneShared. It then re-runs Initialize to rebuild the save-slot list.
        /// </summary>
        public void CleanPlayerPrefs()
        {
            PlayerPrefs.DeleteAll();
            SceneShared.Instance.DeleteKey(SceneSharedKey.ServerAddresses);
            saveDataInput.Initialize();
        }

        public void RemoveSaveData()
        {
            ClientSaveData.DeleteAll();
            SceneShared.Instance.DeleteKey(SceneSharedKey.ServerAddresses);
            saveDataInput.Initialize();
        }

        /// <summary>
        /// Returns the first source that yields a value: shared, then saved data, then the
        /// NetworkHostConfig resource, then the constants above. Each earlier step returns null
        /// when its source is absent.
        /// </summary>
        NetworkHostData GetDefaultAddress()
        {
            var data = GetAddressFromShared();
            if (data != null)
            {
                return data;
            }

            data = GetAddressFromPrefs();
            if (data != null)
            {
                return data;
            }

            data = GetAddressFromResouces();
            if (data != null)
            {
                return data;
            }

            data = new NetworkHostData
            {
                ApiServerHost = defaultAPIServerHost,
                ApiServerPort = defaultAPIServerPort,
                CacheServerHost = defaultCacheServerHost,
                CacheServerPort = defaultCacheServerPort,
                AssetBundleServerHost = defaultAssetBundleServerHost,
                AssetBundleServerPort = defaultAssetBundleServerPort,
            };
            return data;
        }

        NetworkHostData GetAddressFromShared()
        {
            NetworkHostData address;
            if (SceneShared.Instance.TryGetValue(SceneSharedKey.ServerAddresses, out address))
            {
                return address;
            }
            else
            {
                return null;
            }
        }

        void SetAddressInShared(NetworkHostData data)
        {
            SceneShared.Instance.Set(SceneSharedKey.ServerAddresses, data);
        }

        /// <summary>
        /// ログイン・Read系リクエストのサーバ設定をPlayerPrefsから取得して、複合した値を返す
        /// </summary>
        /// <returns>サーバ設定から作った複合したホスト情報</returns>
        NetworkHostData GetAddressFromPrefs()
        {
            // Only the API host key decides whether saved data exists. Missing port or host keys
            // fall back to 0 or an empty string, and ports stored as int are cast back to uint.
            if (ClientSaveData.HasKey(ClientSaveDataKey.ApiServerHost))
            {
                return new NetworkHostData
                {
                    ApiServerHost = ClientSaveData.GetString(ClientSaveDataKey.ApiServerHost, string.Empty),
                    ApiServerPort = (uint)ClientSaveData.GetInt(ClientSaveDataKey.ApiServerPort, 0),
                    AssetBundleServerHost = ClientSaveData.GetString(ClientSaveDataKey.AssetBundleHost, string.Empty),
                    AssetBundleServerPort = (uint)ClientSaveData.GetInt(ClientSaveDataKey.AssetBundlePort, 0),
                    CacheServerHost = ClientSaveData.GetString(ClientSaveDataKey.CacheServerHost, string.Empty),
                    CacheServerPort = (uint)ClientSaveData.GetInt(ClientSaveDataKey.CacheServerPort, 0),
                };
            }
            else
            {
                return null; // 目的の値が存在しないため取得不可
            }
        }

        /// <summary>
        /// サーバのアドレスをClientSaveDataへ保存する
        /// </summary>
        public static void SaveAddress(NetworkHostData addresses)
        {
            // Ports are cast to int for storage, and Save is called once after all six values are
            // set.
            ClientSaveData.SetString(ClientSaveDataKey.ApiServerHost, addresses.ApiServerHost);
            ClientSaveData.SetInt(ClientSaveDataKey.ApiServerPort, (int)addresses.ApiServerPort);
            ClientSaveData.SetString(ClientSaveDataKey.AssetBundleHost, addresses.AssetBundleServerHost);
            ClientSaveData.SetInt(ClientSaveDataKey.AssetBundlePort, (int)addresses.AssetBundleServerPort);
            ClientSaveData.SetString(ClientSaveDataKey.CacheServerHost, addresses.CacheServerHost);
            ClientSaveData.SetInt(ClientSaveDataKey.CacheServerPort, (int)addresses.CacheServerPort);
            ClientSaveData.Save();
        }

        /// <summary>
        /// Resouces内のNetworkHostConfigを読み取ってホスト情報を作成する
        /// </summary>
        /// <returns>NetworkHostConfigに設定されたホスト情報</returns>
        static NetworkHostData GetAddressFromResouces()
        {
            // Returns the host of a ConnectionServer asset named NetworkHostConfig, or null when
            // Resources.Load finds no such asset.
            var faceselectConfig = Resources.Load<ConnectionServer>("NetworkHostConfig");
            if (faceselectConfig == null)
            {
                return null; // 目的の値が存在しないため取得不可
            }
            else
            {
                return faceselectConfig.host;
            }
        }
    }
}
