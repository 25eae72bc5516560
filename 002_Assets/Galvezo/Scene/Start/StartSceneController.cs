/*
 * Runs the startup sequence: load ApplicationConfig, show a notice popup, set the asset key and
 * initialise three SDK handlers. It then either goes to server selection or contacts the
 * configured API. The popup closes itself after a 2.5 second delay and sets finishNotice, and
 * WaitSceneLoad holds any scene change until that flag is set. The system guide request is tried
 * at most three times before giving up with an error.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using Galvezo.Api;
using Galvezo.Asset;
using Galvezo.UI;
using Galvezo.UI.WebView;
using Galvezo.Utility;
using Galvezo.Utility.Config;

namespace Galvezo.Scene.Start
{
    public class StartSceneController : MonoBehaviour
    {
        [SerializeField]
        GameObject titleNotice;

        [SerializeField]
        Transform canvas;

        bool finishNotice;

        void Awake()
        {
            Locator.Instance.Message.LoadEmbeddedSetting();
        }

        IEnumerator Start()
        {
            var request = Resources.LoadAsync<ApplicationConfig>("ApplicationConfig");
            yield return request;
            OpenNoticeWindow();

            var config = (ApplicationConfig)request.asset;

            yield return null;

            Crypt.SetKey(config.AssetsKey, config.AssetsVector);

            GrowthPushHandler.Initialized(config.pushEnabled, config.growthPushApplicationId, config.growthPushCredentialId, config.growthPushSenderId);
            SmartBeatHandler.Instance.Initialized(config.smartBeatEnabled, config.smartBeatApiKey);
            var props = config.adjustTokenPairs.ToDictionary(k => k.key, v => v.token);
            AdjustHandler.Initialized(config.adjustEnabled, config.adjustAppToken, props, config.adjustLogLevel);

            yield return null;

            if (config.serverSelect)
            {
                StartCoroutine(WaitSceneLoad("ServerSelect"));
                yield break;
            }
            else
            {
                WebViewUrlHolder.Load();
                NetworkHost.SetAddress(config.apiUrl, string.Empty, string.Empty, string.Empty, 0);
                GetSystemGuideRequest(0);
            }
        }

        void OpenNoticeWindow()
        {
            var notice = Instantiate(titleNotice, canvas);
            WindowExtension
                .PopupOpen(notice, () =>
                {
                    // Tweening from 0 to 0 over 2.5 seconds changes nothing visible and serves
                    // only as a timer before the popup closes.
                    LeanTween.value(0f, 0f, 2.5f)
                        .setOnComplete(() =>
                        {
                            WindowExtension.PopupClose(notice, () =>
                            {
                                finishNotice = true;
                            });
                        });
                });
        }

        void GetSystemGuideRequest(int count)
        {
            // count is the number of failed attempts so far. Calls with 0, 1 and 2 send the
            // request, and after the third failure the call with count 3 logs an error and stops.
            if (3 <= count)
            {
                Debug.LogError("ログインに失敗しました。");
                return;
            }
            new GetSystemGuideRequest()
            .Send()
            .CatchIgnore((System.Exception e) =>
             {
                 Debug.LogError(e);
                 GetSystemGuideRequest(count + 1); // リトライ
             })
            .Subscribe(RecvSystemGuidRequest).AddTo(gameObject); // レスポンスして、アニメーションが終わったらシーン遷移する
        }

        void RecvSystemGuidRequest(Unit a)
        {
            StartCoroutine(WaitSceneLoad("Title"));
        }

        IEnumerator WaitSceneLoad(string sceneName)
        {
            while (!finishNotice)
            {
                yield return null;
            }
            LoadScene(sceneName);
        }

        void LoadScene(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}
