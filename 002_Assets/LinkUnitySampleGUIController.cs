/*
 * Runs a tabbed sample screen. Each tab method is passed to the view's SwitchTab, which clears the
 * button area and runs the method to add buttons wired to LinkUnitySample or SDK calls. Start
 * shows the Env tab. Choosing an environment runs Initialize, which hooks SDK logs to the view,
 * loads the matching config and moves to the Title tab. Buttons reach the sample instance through
 * the Link property, which falls back to the LinkDev config if no environment was chosen yet. A
 * successful Login moves from Title to Game, and the Game and Shop tabs link to each other.
 */
using System;
using UnityEngine;
using QuateMex;
using QuateMex.UI;

public class LinkUnitySampleGUIController : MonoBehaviour
{
    [SerializeField] LinkUnitySampleGUIView view;

    LinkUnitySample link;

    string configName;

    LinkUnitySample Link
    {
        get
        {
            // ここで安全に初期化処理を行っている理由としては、 iOSでGUIView.Awake() で AddListenerしている
            // Buttonのonclickが常に nullだったので、汎用的に Link getter内で必要に応じて初期化処理を行うようにしている
            if (link == null)
            {
                // Lazy initialization also switches the view to the Title tab. For example,
                // pressing "LINK SDK Version" on the Env tab first initializes with LinkDev and
                // moves to Title, then logs the version a second time.
                Initialize("LinkDev");
            }

            return link;
        }
    }

    void Initialize(string configName)
    {
        // The environment is fixed for the session. Once link is set, choosing another environment
        // only logs the current name.
        if (link != null)
        {
            view.AddLog($"Already initialized as Env:{this.configName}");
            return;
        }

        var l = new LinkUnitySample();

        // デバッグメッセージのログ出力指定
        LinkSystem.DebugEnabled = true;
        // The view listener is added before the config is loaded, so the "Initialized as Env"
        // message logged inside LinkConfigLoader already reaches the on-screen log.
        LinkSystem.AddLogListener(view.AddLog);

        // config指定
        LinkConfigLoader.Initialize((configName));

        // The SDK must already be initialized by the loader before token acceptance is registered
        // and the version is read.
        l.AcceptLinkToken();
        l.LinkSDKVersion();

        // link is assigned only after every setup step has run. If the config load throws, link
        // stays null and a later Link access retries initialization.
        link = l;
        this.configName = configName;

        view.SwitchTab(TitleTab);
    }

    void RefreshFooterButtons()
    {
        view.RefreshFooterButtons(LinkSystem.DebugEnabled, LinkSystem.LogAPIEnabled);
    }

    void Start()
    {
        LinkSystem.DebugEnabled = true;
        // Both flags are set before RefreshFooterButtons, so the footer labels match the real
        // state from the first frame.
        LinkSystem.LogAPIEnabled = false;

        // The Auth and Purchase tabs do not call SetAppTab. While they are shown, the app tab
        // button keeps the label and action of the last tab that did.
        view.AuthTab.onClick.AddListener(() => { view.SwitchTab(AuthAPITab); });
        view.PurchaseTab.onClick.AddListener(() => { view.SwitchTab(PurchaseAPITab); });

        RefreshFooterButtons();

        view.DebugModeButton.onClick.AddListener(() =>
        {
            LinkSystem.DebugEnabled = !LinkSystem.DebugEnabled;
            RefreshFooterButtons();
        });
        view.APIModeButton.onClick.AddListener(() =>
        {
            LinkSystem.LogAPIEnabled = !LinkSystem.LogAPIEnabled;
            RefreshFooterButtons();
        });

        view.SwitchTab(EnvTab);
    }

    void EnvTab()
    {
        view.SetAppTab("Env", () =>
        {
            view.SwitchTab(EnvTab);
        });
        view.AddButton("Application.Quit()", () =>
        {
            Application.Quit();
        });
        view.AddButton("LINK SDK Version", () =>
        {
            Link.LinkSDKVersion();
        });

        // Each call to opener returns a new action bound to its own name, so every button
        // initializes with the config it shows.
        Func<string, Action> opener = name => () => { Initialize(name); };

        view.AddButton("Env: Mock", opener("Mock"));

        foreach (var configName in LinkConfigLoader.ConfigNames)
        {
            view.AddButton("Env: " + configName, opener(configName));
        }
    }

    /// <summary>
    /// タイトル
    /// </summary>
    void TitleTab()
    {
        view.SetAppTab("Title", () =>
        {
            view.SwitchTab(TitleTab);
        }); 

        view.AddButton("Application.Quit()", () =>
        {
            Application.Quit();
        });
        
        view.AddButton("Login", () =>
        {
            // The SDK is called directly rather than through Link, so this button does not trigger
            // lazy initialization. Success moves to Game, and any other code rebuilds the Title
            // tab.
            LinkAuth.LoginToLinkServer((result, token) =>
            {
                view.AddLog($"{result}");
                switch (result.Code)
                {
                    case LinkLoginResultCode.Success:
                        view.SwitchTab(GameTab);
                        break;
                    default:
                        view.SwitchTab(TitleTab);
                        break;
                }
            });
        });

        view.AddButton("Restore with Email", () =>
        {
            Link.RestoreLinkAccountWithEmail();
        });

        view.AddButton("Restore with Password", () =>
        {
            Link.RestoreLinkAccountWithPasswordBackup();
        });

        view.AddButton("Restore with Restore Token", () =>
        {
            Link.RestoreLinkAccountWithToken();
        });
    }

    /// <summary>
    /// ゲーム
    /// </summary>
    void GameTab()
    {
        view.SetAppTab("Game", () =>
        {
            view.SwitchTab(GameTab);
        });

        view.AddButton("Application.Quit()", () =>
        {
            Application.Quit();
        });

        view.AddButton("Back to Title", () =>
        {
            view.SwitchTab(TitleTab);
        });

        view.AddButton("Open Export URL", () =>
        {
            Link.OpenExportURL();
        });

        view.AddButton("Backup with Email", () =>
        {
            Link.IntegratedBackupLinkAccountWithEmail();
        });

        view.AddButton("Backup with Password", () =>
        {
            Link.RegisterPasswordBackup();
        });

        view.AddButton("Open Shop", () =>
        {
            view.SwitchTab(ShopTab);
        });
    }

    /// <summary>
    /// ショップ
    /// </summary>
    void ShopTab()
    {
        view.SetAppTab("Shop", () =>
        {
            view.SwitchTab(ShopTab);
        });

        view.AddButton("Application.Quit()", () =>
        {
            Application.Quit();
        });

        view.AddButton("Back to Game", () =>
        {
            view.SwitchTab(GameTab);
        });

        // Runs three steps in sequence: initialize, check the setting, then fetch. Each step
        // starts in the previous one's callback without checking its result. Buy buttons are added
        // only after the fetch returns, one per product, all using the world name "game".
        LinkPurchase.PurchaseInitialize(result =>
        {
            // 初期化結果
            LinkPurchase.CheckSettingAvailable(settingResult =>
            {
                LinkPurchase.FetchProducts(LinkUnitySample.ItemIds, (fetchResult, products) =>
                {
                    foreach (var product in products)
                    {
                        view.AddButton($"Buy {product.Title}", () =>
                        {
                            Link.PurchaseItem(product.ProductId, "game");
                        });
                    }
                });
            });
        });
    }

    #region API

    /// <summary>
    /// 認証API
    /// </summary>
    void AuthAPITab()
    {
        view.AddButton("Get LinkSessionToken", () =>
        {
            Link.GetLinkSessionToken();
        });

        view.AddButton("Get LinkDeviceToken", () =>
        {
            Link.GetLinkDeviceToken();
        });

        view.AddButton("Login to LINK Server", () =>
        {
            Link.LoginToLinkServer();
        });

        // 手動復旧その１
        view.AddButton("Create LinkExportToken", () =>
        {
            Link.CreateLinkExportToken();
        });

        // 手動復旧その２
        view.AddButton("Create Backup Email", () =>
        {
            Link.CreateEmailBackup();
        });

        view.AddButton("Show Backup Email", () =>
        {
            Link.ShowEmailBackup();
        });

        view.AddButton("Regenerate Backup Email", () =>
        {
            Link.RegenerateEmailBackup();
        });

        view.AddButton("Delete Backup Email", () =>
        {
            Link.DeleteEmailBackup();
        });

        // ログアウト
        view.AddButton("Clear Session Token", () =>
        {
            Link.ClearLinkSessionToken();
        });

        view.AddButton("Clear Device Token", () =>
        {
            Link.ClearLinkDeviceToken();
        });
    }

    /// <summary>
    /// 決済API
    /// </summary>
    void PurchaseAPITab()
    {
        view.AddButton("Purchase:Initialize", () =>
        {
            Link.PurchaseInitialize();
        });

        view.AddButton("Purchase:CheckSetting", () =>
        {
            Link.PurchaseCheckSetting();
        });

        view.AddButton("Purchase:CheckAge", () =>
        {
            Link.PurchaseCheckAge();
        });

        view.AddButton("Purchase:InputAge", () =>
        {
            Link.PurchaseInputAge();
        });

        view.AddButton("Purchase:BuyItem1", () =>
        {
            // Passes an empty world name, which PurchaseItem writes into the game info as "".
            Link.PurchaseItem(LinkUnitySample.ItemId1, string.Empty);
        });

        view.AddButton("Purchase:BuyItem2 on world01", () =>
        {
            Link.PurchaseItem(LinkUnitySample.ItemId2, "world01");
        });

        view.AddButton("Purchase:Restore", () =>
        {
            Link.RestoreItem();
        });

        view.AddButton("Fetch Items", () =>
        {
            Link.FetchItems();
        });

        view.AddButton("Force Consume Items", () =>
        {
            Link.ForceConsumeItem();
        });
    }
    #endregion
}
