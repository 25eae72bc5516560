/*
 * Front for the auth operations, built from a LinkContext. The session token lives in a
 * LinkAuthModel that this instance owns. The device token is read and cleared through the auth
 * bridge, so where it is stored depends on that bridge. Initialize sets up the bridge and, when
 * device tracking is on, the IDFV. Every server operation is handed to a LinkAuthService along
 * with the model, and the login and restore calls also pass the bridge. Results reach the caller
 * only through the callbacks it supplies.
 */
namespace QuateMex.Impl
{
    /// <summary>
    /// LinkAuthの実装クラス。
    /// LINK Authに関するすべての処理を定義します。
    /// </summary>
    public class LinkAuthWrapper
    {
        private LinkConfig config = null;
        private LinkAuthBridge bridge = null;
        private LinkEnvironmentBridge envBridge = null;
        /// <summary>
        /// A fresh model per wrapper. Two wrappers built from one context keep separate session
        /// tokens but share one auth bridge, and so share one device token.
        /// </summary>
        private LinkAuthModel model;
        /// <summary>
        /// Built on the context's auth API, which LinkContext.Create fills with a LinkAuthWebAPI
        /// when none is given.
        /// </summary>
        private LinkAuthService service;

        /// <summary>
        /// メインスレッドから呼ぶこと。
        /// </summary>
        public LinkAuthWrapper(LinkContext context)
        {
            this.config = context.Config;
            this.bridge = context.AuthBridge;
            this.envBridge = context.EnvBridge;
            this.model = new LinkAuthModel();
            this.service = new LinkAuthService(context.AuthAPI);
        }

        /// <summary>
        /// LINK Authの初期化処理を行います。
        /// </summary>
        public void Initialize()
        {
            // The bridge receives the config before it is asked for the IDFV.
            bridge.Initialize(config);

            if (config.EnableDeviceTracking)
            {
                // Writes a static property, so the value is shared by everything that reads
                // LinkWebAPIRequest.Idfv, not just this wrapper. With tracking off the property is
                // left as it was. With the dummy bridge it becomes an empty string.
                LinkWebAPIRequest.Idfv = bridge.GetIdfv();
            }
        }

        /// <summary>
        /// LINK SessionTokenを取得します。
        /// </summary>
        public string GetLinkSessionToken()
        {
            // Reads only the in-memory model. No server or bridge call is made.
            return this.model.LinkSessionToken;
        }

        /// <summary>
        /// LINK DeviceTokenを取得します。
        /// </summary>
        public string GetLinkDeviceToken()
        {
            return bridge.GetLinkDeviceToken();
        }

        /// <summary>
        /// LINKサーバ上にLINKアカウントを作成し、ログインを行います。
        /// </summary>
        public void LoginToLinkServer(LinkAuth.LoginToLinkServerCallback callback)
        {
            // Login is the only operation that hands the environment bridge to the service. The
            // outcome is reported through callback.
            service.LoginToLinkServerAsync(model, bridge, envBridge, callback);
        }

        /// <summary>
        /// LINK SessionTokenをクリアします。
        /// </summary>
        public void ClearLinkSessionToken()
        {
            // Clears only the in-memory session token. The device token held by the bridge is not
            // touched.
            model.LinkSessionToken = null;
        }

        /// <summary>
        /// LINK DeviceTokenをクリアします。
        /// </summary>
        public void ClearLinkDeviceToken()
        {
            // Clearing is done by passing null to the bridge setter, so what happens to any stored
            // copy depends on the bridge. The dummy just nulls its field.
            bridge.SetLinkDeviceToken(null);
        }

        /// <summary>
        /// 復元トークンを利用して、LINKアカウントを復元します。
        /// </summary>
        public void RestoreLinkAccountWithToken(string linkRestoreToken, LinkAuth.RestoreLinkAccountCallback callback)
        {
            // Like the other two restore calls, this passes the bridge to the service as well as
            // the model.
            service.RestoreLinkAccountAsync(model, bridge, linkRestoreToken, callback);
        }

        /// <summary>
        /// LINKトークンのエクスポートが必要になった際に、エクスポートトークンを発行します。
        /// </summary>
        public void CreateLinkExportToken(LinkAuth.CreateLinkExportTokenCallback callback)
        {
            // Passes only the model, so the service gets no access to the bridge or the device
            // token through this call.
            service.CreateLinkExportTokenAsync(model, callback);
        }

        /// <summary>
        /// EmailBackupの現在の状態を調べます。
        /// </summary>
        public void ShowEmailBackup(LinkAuth.ShowEmailBackupCallback callback)
        {
            service.ShowEmailBackupAsync(model, callback);
        }

        /// <summary>
        /// 引き継ぎ情報をメールアドレスでバックアップします。
        /// </summary>
        public void CreateEmailBackup(string email, LinkAuth.CreateEmailBackupCallback callback)
        {
            service.CreateEmailBackupAsync(model, email, callback);
        }

        /// <summary>
        /// 確認メールを再送します。
        /// </summary>
        public void RegenerateEmailBackup(LinkAuth.RegenerateEmailBackupCallback callback)
        {
            service.RegenerateEmailBackupAsync(model, callback);
        }

        /// <summary>
        /// メールアドレスから復元します。
        /// </summary>
        public void RestoreWithEmailBackup(string email, string passcode, LinkAuth.RestoreLinkAccountCallback callback)
        {
            service.RestoreWithEmailBackupAsync(model, bridge, email, passcode, callback);
        }

        /// <summary>
        /// メールアドレスでのバックアップを削除します。
        /// </summary>
        public void DeleteEmailBackup(LinkAuth.DeleteEmailBackupCallback callback)
        {
            service.DeleteEmailBackupAsync(model, callback);
        }

        /// <summary>
        /// 引き継ぎ情報をユーザ独自パスワードでバックアップします。
        /// </summary>
        public void RegisterPasswordBackup(string userPassword, LinkAuth.RegisterPasswordBackupCallback callback)
        {
            service.RegisterPasswordBackupAsync(model, userPassword, callback);
        }

        /// <summary>
        /// ユーザ独自パスワードから復元します。
        /// </summary>
        public void RestoreWithPasswordBackup(string userPassword, string generatedPassword, LinkAuth.RestoreLinkAccountCallback callback)
        {
            service.RestoreWithPasswordBackupAsync(model, bridge, userPassword, generatedPassword, callback);
        }
    }
}
