/*
 * Wraps the SDK's auth, restore, backup and purchase calls as instance methods. Each method starts
 * one asynchronous request and writes the outcome through LinkLog. Results arrive only in
 * callbacks, so every method returns before its work ends. Follow-up steps, such as
 * CreateEmailBackup from IntegratedBackupLinkAccountWithEmail or PurchaseInputAge from
 * PurchaseCheckAge, are started from inside those callbacks. Most flows that take user input first
 * show a LinkUI prompt and send the request only when the user confirms. The static item IDs are
 * shared with the GUI controller, which builds its shop and purchase buttons from them.
 */
using QuateMex;
using QuateMex.UI;
using UnityEngine;

/// <summary>
/// LINK SDK do not show UI dialog. Call this sample methods from your own LINK login sequence.
/// </summary>
public class LinkUnitySample
{
    public static readonly string ItemId1 = "link0001g";
    public static readonly string ItemId2 = "link0002g";
    /// <summary>
    /// readonly fixes only the array reference, so its elements can still be replaced at runtime.
    /// It holds the same two IDs as the fields above.
    /// </summary>
    public static readonly string[] ItemIds = new[] { ItemId1, ItemId2 };

    /// <summary>
    /// Routes all sample output through the SDK log. Listeners registered there, such as the GUI
    /// view's AddLog, receive it.
    /// </summary>
    private void LinkLog(string message)
    {
        LinkSystem.Log(message);
    }

    public void Initialize()
    {
        LinkSystem.AddLogListener(message =>
        {
            LinkLog(message);
        });

        // Builds the config in code from positional arguments. LinkConfigLoader instead reads it
        // from a JSON asset.
        var config = new LinkConfig(
            "put link access token here",
  "https://example.com",
            new[] { "https://example.com" },
            "xxx",
            true);
        LinkSystem.Initialize(config);
    }

    /* 自動復旧の場合 */

    // アクセストークンの受け取り
    public void AcceptLinkToken()
    {
        // Only the RestoreToken kind is handled. A token of any other kind falls through the
        // switch and is ignored. A restore token is redeemed as soon as it arrives, with no user
        // prompt.
        LinkDeepLink.AcceptLinkToken(
            (kind, token) =>
            {
                switch (kind)
                {
                    case LinkDeepLink.TokenKind.RestoreToken:
                        LinkLog($"Restore from URL. LinkRestoreToken = {token}");
                        LinkAuth.RestoreLinkAccountWithToken(token, (result, linkSessionToken) =>
                        {
                            // アクセストークン認証結果
                            if (result.IsSuccess)
                            {
                                LinkLog($"SUCCESSED. LinkSessionToken = {linkSessionToken}");
                            }
                            else
                            {
                                LinkLog($"FAILED. Error = {result}");
                            }
                        });
                        break;
                }
            });
    }

    // セッショントークンの取得
    public void GetLinkSessionToken()
    {
        LinkLog("GetLinkSessionToken");
        // The session token is returned directly rather than through a callback, so this reports
        // whatever token the SDK holds at the moment of the call.
        LinkLog($"LinkSessionToken = {LinkAuth.GetLinkSessionToken()}");
    }

    public void GetLinkDeviceToken()
    {
        LinkLog("GetLinkDeviceToken");
        LinkLog($"LinkDeviceToken = {LinkAuth.GetLinkDeviceToken()}");
    }

    // セッショントークンの新規取得
    public void LoginToLinkServer()
    {
        // The callback's second string means different things: it is the session token on success
        // and the error details on failure. The IsSuccess branch decides how to label it.
        LinkAuth.LoginToLinkServer((result, linkSessionTokenOrErrorDetails) =>
        {
            // LINK SDK Serverへのログイン結果
            LinkLog($"LoginToLinkServer result: {result}");
            if (result.IsSuccess)
            {
                LinkLog($"SUCCEEDED. LinkSessionToken = {linkSessionTokenOrErrorDetails}");
            }
            else
            {
                LinkLog($"FAILED. Error = {linkSessionTokenOrErrorDetails}");
            }
        });
    }

    public void ClearLinkSessionToken()
    {
        // セッショントークンの破棄
        LinkAuth.ClearLinkSessionToken();
        LinkLog("Logout from LINK server.");
    }

    public void ClearLinkDeviceToken()
    {
        // デバイストークンの破棄
        LinkAuth.ClearLinkDeviceToken();
        LinkLog("Deleted LinkDeviceToken from client.");
    }


    /* 手動復旧の場合１：アクセストークンの入力（データ移行用に発行したURLに含まれる） */
    public void RestoreLinkAccountWithToken()
    {
        // When the user cancels the prompt (isYes false), no restore request is sent and nothing
        // is logged.
        LinkUI.Instance.InputLinkRestoreToken((isYes, linkRestoreToken) =>
        {
            if (isYes)
            {
                LinkAuth.RestoreLinkAccountWithToken(linkRestoreToken, (result, linkDeviceToken) =>
                {
                    LinkLog($"RestoreLinkAccountWithToken result: {result}");
                    if (result.IsSuccess)
                    {
                        LinkLog($"LinkDeviceToken = {linkDeviceToken}");
                        // The session token is read right after a successful restore, to show the
                        // token the SDK holds at that point.
                        LinkLog($"LinkSessionToken = {LinkAuth.GetLinkSessionToken()}");
                    }
                });
            }
        });
    }
    /* 手動復旧の場合２の１：データ引継ぎを発行 */
    public void CreateLinkExportToken()
    {
        LinkAuth.CreateLinkExportToken((result, linkExportToken) =>
        {
            // リカバリトークン作成結果
            LinkLog($"CreateLinkExportToken result: {result}");
            if (result.IsSuccess)
            {
                LinkLog($"LinkExportToken = {linkExportToken}");
            }
        });
    }

    public void OpenExportURL()
    {
        // Unlike CreateLinkExportToken, this also turns the token into a URL and opens it with the
        // platform's URL handler.
        LinkAuth.CreateLinkExportToken((result, linkExportToken) =>
        {
            // リカバリトークン作成結果
            LinkLog($"CreateLinkExportToken result: {result}");

            if (result.IsSuccess)
            {
                // The config must hold at least one export URL, or indexing [0] throws
                // IndexOutOfRangeException. The token is appended with no separator. For example,
                // base B and token T give the string BT, so B must already end where the token
                // belongs.
                string url = LinkSystem.Config.LinkExportUrls[0] + linkExportToken;
                LinkLog($"SUCCESS. url = {url}");
                Application.OpenURL(url);
            }
        });
    }

    /* 手動復旧の場合２の２：引継ぎメールアドレス引継ぎ一気通貫 */
    public void IntegratedBackupLinkAccountWithEmail()
    {
        // Queries the backup status first. A registered address leads to a UI choice between
        // regenerate and delete. An unregistered one starts CreateEmailBackup. A failed query only
        // logs its result.
        LinkAuth.ShowEmailBackup((result, isRegistered, email) =>
        {
            LinkLog($"ShowEmailBackup result: {result}");
            if (result.IsSuccess)
            {
                LinkLog($"isRegistered: {isRegistered}");
                LinkLog($"email: {email}");
                if (isRegistered)
                {
                    // 登録済みの場合は、再発行しても良いか
                    LinkUI.Instance.ShowEmailBackup(email, (commandName) =>
                    {
                        // Any command name other than these two, such as a dismissal, does
                        // nothing.
                        switch (commandName)
                        {
                            case "regenerate":
                                RegenerateEmailBackup();
                                break;
                            case "delete":
                                DeleteEmailBackup();
                                break;
                        }
                    });
                }
                else
                {
                    // 未登録の場合は登録
                    CreateEmailBackup();
                }
            }
        });
    }

    /* 手動復旧の場合２の２：引継ぎメールアドレスの表示 */
    public void ShowEmailBackup()
    {
        // Logs all three values whatever the result, so isRegistered and email may be default
        // values when the query failed.
        LinkAuth.ShowEmailBackup((result, isRegistered, email) =>
        {
            // 現在の情報表示結果
            LinkLog($"ShowEmailBackup result: {result}");
            LinkLog($"isRegistered: {isRegistered}");
            LinkLog($"email: {email}");
        });
    }

    /* 手動復旧の場合２の２：引継ぎメールアドレスの再発行 */
    public void RegenerateEmailBackup()
    {
        // The passcode is logged only on success. It is the value the user later enters with the
        // email in RestoreLinkAccountWithEmail.
        LinkAuth.RegenerateEmailBackup((result, passcode) =>
        {
            // 引継ぎ情報の。メール未送信
            LinkLog($"RegenerateEmailBackup result: {result}");
            if (result.IsSuccess)
            {
                LinkLog($"passcode = {passcode}");
            }
        });
    }

    /* 手動復旧の場合２の２：引継ぎメールアドレスの削除 */
    public void DeleteEmailBackup()
    {
        LinkAuth.DeleteEmailBackup((result) =>
        {
            LinkLog($"DeleteEmailBackup result: {result}");
        });
    }

    /* 手動復旧の場合２の２：引継ぎメールアドレスの登録開始 */
    public void CreateEmailBackup()
    {
        // The prompt's entered email is logged under the "result" label before the confirmation
        // check.
        LinkUI.Instance.CreateEmailBackup((isYes, email) =>
        {
            LinkLog($"CreateEmailBackup result: {email}");
            if (isYes)
            {
                // The returned passcode pairs with this email for the later restore in
                // RestoreLinkAccountWithEmail.
                LinkAuth.CreateEmailBackup(email, (result, passcode) =>
                {
                    // 引継ぎ情報の。メール未送信
                    LinkLog($"CreateEmailBackup result: {result}");
                    if (result.IsSuccess)
                    {
                        LinkLog($"passcode = {passcode}");
                    }
                });
            }
        });
    }

    /* 手動復旧の場合３：引継ぎメールアドレスによる復旧 */
    public void RestoreLinkAccountWithEmail()
    {
        LinkUI.Instance.RestoreWithEmailBackup((isYes, email, passcode) =>
        {
            if (isYes)
            {
                // The email and passcode come straight from the prompt. The callback then yields
                // the device token of the restored account.
                LinkAuth.RestoreLinkAccountWithEmailBackup(email, passcode, (result, linkDeviceToken) =>
                {
                    LinkLog($"RestoreLinkAccountWithEmail result: {result}");
                    if (result.IsSuccess)
                    {
                        LinkLog($"LinkDeviceToken = {linkDeviceToken}");
                        LinkLog($"LinkSessionToken = {LinkAuth.GetLinkSessionToken()}");
                    }
                });
            }
        });
    }

    /* セキュリティを向上させたい場合：セキュリティ向上パスワードの登録 */
    public void RegisterPasswordBackup()
    {
        LinkUI.Instance.RegisterPasswordBackup((isYes, userPassword) =>
        {
            LinkLog($"RegisterPasswordBackup result: {userPassword}");
            if (isYes)
            {
                // The callback parameter is named userPassword_ because the enclosing lambda
                // already has a parameter named userPassword. Success returns both the user
                // password and a generated one, and RestoreLinkAccountWithPasswordBackup needs
                // both.
                LinkAuth.RegisterPasswordBackup(userPassword, (result, userPassword_, generatedPassword) =>
                {
                    LinkLog($"RegisterPasswordBackup result: {result}");
                    if (result.IsSuccess)
                    {
                        LinkLog($"User password = {userPassword_}");
                        LinkLog($"Generated password = {generatedPassword}");
                    }
                });
            }
        });
    }

    /* セキュリティを向上させたい場合：セキュリティ向上パスワードによる復元 */
    public void RestoreLinkAccountWithPasswordBackup()
    {
        LinkUI.Instance.RestoreWithPasswordBackup((isYes, userPassword, generatedPassword) =>
        {
            if (isYes)
            {
                // Both passwords from the prompt are passed in the same order in which
                // RegisterPasswordBackup reported them.
                LinkAuth.RestoreWithPasswordBackup(userPassword, generatedPassword, (result, linkDeviceToken) =>
                {
                    LinkLog($"RestoreWithPasswordBackup result: {result}");
                    if (result.IsSuccess)
                    {
                        LinkLog($"LinkDeviceToken = {linkDeviceToken}");
                        LinkLog($"LinkSessionToken = {LinkAuth.GetLinkSessionToken()}");
                    }
                });
            }
        });
    }

    /* 課金イベント */

    // ゲームへのログイン後に必ず呼び出してください。
    public void PurchaseInitialize()
    {
        LinkPurchase.PurchaseInitialize(result =>
        {
            // 初期化結果
            LinkLog($"PurchaseInitialize result: {result}");
            if (result.IsSuccess)
            {
                // 初期化成功
                LinkLog($"purchase initialized success.");
            }
        });
    }

    // 購入可能かチェック
    public void PurchaseCheckSetting()
    {
        LinkPurchase.CheckSettingAvailable(result =>
        {
            // 購入設定状態の取得結果)
            LinkLog($"CheckSettingAvailable result: {result}");

            // Only Success and ServerDisabled get their own messages. Every other code is logged
            // as a plain failure.
            switch (result.Code)
            {
                case LinkPurchaseSettingAvailableResultCode.Success:
                    LinkLog($"Purchase Setting Ok!");
                    break;
                case LinkPurchaseSettingAvailableResultCode.ServerDisabled:
                    LinkLog($"Purchase is disable by LINK server.");
                    break;
                default:
                    LinkLog($"FAILED.");
                    break;
            }
        });
    }

    // 年齢が登録済みかチェック
    public void PurchaseCheckAge()
    {
        LinkPurchase.CheckAgeAvailable((result, isChild) =>
        {
            // 年齢情報の登録状態の取得結果
            LinkLog($"CheckAgeAvailable result: {result}");

            // There are three outcomes. Success with a child account opens the parental control
            // check. Success otherwise means purchase is allowed. Unregistered chains into
            // PurchaseInputAge, so the user is prompted for an age in the same flow.
            switch (result.Code)
            {
                case LinkPurchaseAgeAvailableResultCode.Success:
                    if (isChild)
                    {
                        // 18歳未満のため、保護者サマリーが必要です。
                        LinkLog($"Purchase Age is child. Prompting parental control check.");
                        // isPermitted is only logged. No purchase is started from here.
                        LinkUI.Instance.CheckParentalControl(isPermitted =>
                        {
                            // 正常に保護者サマリーUIを表示できた場合
                            LinkLog($"Can purchase = {isPermitted}");
                        });
                    }
                    else
                    {
                        LinkLog($"Purchase Age Ok! Can purchase = true");
                    }
                    break;
                case LinkPurchaseAgeAvailableResultCode.Unregistered:
                    // 登録が未実施のため、登録が必要です。
                    LinkLog($"Purchase age is not registered. Prompting age input.");
                    PurchaseInputAge();
                    break;
                default:
                    LinkLog($"FAILED.");
                    break;
            }
        });
    }

    //年齢の入力を促す ゲーム内でLinkUI.InputAgeを使って入力UIを出してもよい
    public void PurchaseInputAge()
    {
        LinkUI.Instance.InputAge((isYes, year, month) =>
        {
            if (isYes)
            {
                // Year and month come from the prompt as entered. A successful call reports
                // whether that birth date counts as a child.
                LinkPurchase.InputAge(year, month, (result, isChild) =>
                {
                    LinkLog($"InputAge result: {result}");

                    if (result.IsSuccess)
                    {
                        LinkLog($"REGISTERED. isChild = {isChild}");
                    }
                });
            }
        });
    }

    // アイテムの購入 - worldNameが必ず必要
    public void PurchaseItem(string itemId, string world)
    {
        // The JSON is built by string concatenation. For example, itemId "A" and world "w" give
        // {"cp":1,"productId":"A","worldName":"w"}. With an empty world, as the BuyItem1 button
        // passes, worldName becomes "".
        var gameInfo = "{\"cp\":1," + "\"productId\":\"" + itemId + "\",\"worldName\":\"" + world + "\"}";

        // The callback returns eight values, echoing back the game info and world name. The
        // productId parameter is not used here.
        LinkPurchase.BuyProduct(itemId, gameInfo, world, (result, productId, _gameInfo, worldName, purchasedPoints, balance, isAlreadyDelivered, restrictions) =>
        {
            LinkLog($"BuyProduct result: {result}");

            // balance and restrictions can be null, so "?." and "??" print "(null)" instead of
            // throwing.
            var details = $"result: {result}," +
                          $" gameInfo: {_gameInfo}," +
                          $" worldName: {worldName}," +
                          $" purchasedPoints: {purchasedPoints}," +
                          $" balance: {balance?.ToString() ?? "(null)"}," +
                          $" isAlreadyDelivered: {isAlreadyDelivered}" +
                          $" restrictions: {restrictions?.ToString() ?? "(null)"}";

            LinkLog(details);
        });
    }

    // 課金アイテムの復元処理
    public void RestoreItem()
    {
        // Each of the three result collections is null-checked on its own. A null collection
        // leaves its heading with no entries. For example, two succeeded purchases and a null
        // failure list give two "- " lines under the first heading and none under the second.
        LinkPurchase.RestoreProducts((result, restoreSucceededPurchases, restoreFailedPurchase, restoreDetails) =>
        {
            LinkLog($"RestoreProducts result: {result}");
            // The indicator is stopped for every result, success or not, before the message is
            // built.
            LinkActivityIndicator.Stop();

            if (result.IsSuccess)
            {
                var message = string.Empty;
                message += "restoreSucceededPurchases:\n";
                if (restoreSucceededPurchases != null)
                {
                    foreach (var purchase in restoreSucceededPurchases)
                    {
                        message += "- " + purchase + "\n";
                    }
                }
                message += "restoreFailedPurchase:\n";
                if (restoreFailedPurchase != null)
                {
                    foreach (var purchase in restoreFailedPurchase)
                    {
                        message += "- " + purchase + "\n";
                    }
                }
                message += "restoreDetails:\n";
                if (restoreDetails != null)
                {
                    foreach (var purchase in restoreDetails)
                    {
                        message += "- " + purchase.Key + " : " + purchase.Value.ToString() + "\n";
                    }
                }
                LinkLog(message);
            }
        });

        // The indicator starts after the restore request has been issued. The callback above is
        // what stops it.
        LinkActivityIndicator.Start();
    }

    // 強制的に購入処理を再度リトライする時に呼ぶ
    // 未消化のアイテムが残っていると、ストアからの購入が行えない
    public void ForceConsumeItem()
    {
        LinkPurchase.ForceConsume((result, productId) =>
        {
            LinkLog($"ForceConsume result: {result}");
            // productId is joined with commas, which means the callback passes a collection of IDs
            // rather than one ID.
            LinkLog($"result = {result}, productId = {string.Join(",", productId)}");
        });
    }

    // 商品取得
    public void FetchItems()
    {
        // Builds a fresh array with the same two IDs rather than reusing ItemIds.
        var items = new[] { ItemId1, ItemId2 };

        LinkPurchase.FetchProducts(items, (result, products) =>
        {
            LinkLog($"FetchProducts result: {result}");
            // Each product is logged whatever the result code.
            foreach (var product in products)
            {
                LinkLog($"ProductId = {product.ProductId}, Price = {product.Price}, LocalizedPrice = {product.LocalizedPrice}, Title = {product.Title}, Description = {product.Description}");
            }
        });
    }

    public void LinkSDKVersion()
    {
        LinkLog($"LINK SDK Version = {LinkSystem.LinkSDKVersion}");
    }
}
