// Stands in for the QuateMex SDK core: LinkAuthService, the sign-in, restore and backup steps over the Link server API.
namespace QuateMex.Impl
{
    public class LinkAuthService
    {
        private readonly LinkAuthAPI api;

        public LinkAuthService(LinkAuthAPI api)
        {
            this.api = api;
        }

        private static string RequireLinkSessionToken(LinkAuthModel model)
        {
            if (model.LinkSessionToken == null)
            {
                throw new LinkSessionTokenNotFoundException();
            }
            return model.LinkSessionToken;
        }

        /// <summary>
        /// ログイントークンがあればそれで、なければデバイストークン（無ければ発行して保存）でセッションを作る。
        /// </summary>
        public void LoginToLinkServerAsync(LinkAuthModel model, LinkAuthBridge bridge, LinkEnvironmentBridge envBridge, LinkAuth.LoginToLinkServerCallback callback)
        {
            var linkLoginToken = envBridge.LinkLoginToken;
            if (linkLoginToken != null)
            {
                api.ConsumeLinkLoginToken(linkLoginToken, (apiResult, linkSessionToken) => OnLogin(model, apiResult, linkSessionToken, callback));
                return;
            }

            var linkDeviceToken = bridge.GetLinkDeviceToken();
            if (!string.IsNullOrEmpty(linkDeviceToken))
            {
                CreateLinkSession(model, linkDeviceToken, callback);
                return;
            }

            api.CreateLinkDeviceToken((apiResult, newLinkDeviceToken) =>
            {
                if (!apiResult.IsSuccess)
                {
                    OnLogin(model, apiResult, null, callback);
                    return;
                }
                bridge.SetLinkDeviceToken(newLinkDeviceToken);
                CreateLinkSession(model, newLinkDeviceToken, callback);
            });
        }

        private void CreateLinkSession(LinkAuthModel model, string linkDeviceToken, LinkAuth.LoginToLinkServerCallback callback)
        {
            api.CreateLinkSession(linkDeviceToken, (apiResult, linkSessionToken) => OnLogin(model, apiResult, linkSessionToken, callback));
        }

        /// <summary>
        /// 成功ならセッショントークンを、失敗ならエラーの詳細をコールバックに渡す。
        /// </summary>
        private static void OnLogin(LinkAuthModel model, LinkAPIResult apiResult, string linkSessionToken, LinkAuth.LoginToLinkServerCallback callback)
        {
            if (apiResult.IsSuccess)
            {
                model.LinkSessionToken = linkSessionToken;
                callback(LinkLoginResult.Success(), linkSessionToken);
                return;
            }

            LinkLoginResultCode code;
            switch (apiResult.Code)
            {
                case LinkAPIErrorCode.UNAUTHORIZED_CLIENT:
                    code = LinkLoginResultCode.UnauthorizedClient;
                    break;
                case LinkAPIErrorCode.INVALID_GRANT:
                    code = LinkLoginResultCode.DeviceRevoked;
                    break;
                default:
                    code = LinkLoginResultCode.Failure;
                    break;
            }
            callback(new LinkLoginResult(code, apiResult), apiResult.Detail);
        }

        public void RestoreLinkAccountAsync(LinkAuthModel model, LinkAuthBridge bridge, string linkRestoreToken, LinkAuth.RestoreLinkAccountCallback callback)
        {
            api.ConsumeLinkRestoreToken(linkRestoreToken, (apiResult, linkDeviceToken) => OnRestore(model, bridge, apiResult, linkDeviceToken, callback));
        }

        public void RestoreWithEmailBackupAsync(LinkAuthModel model, LinkAuthBridge bridge, string email, string passcode, LinkAuth.RestoreLinkAccountCallback callback)
        {
            api.RestoreWithEmailBackup(model.LinkSessionToken, email, passcode, (apiResult, linkDeviceToken) => OnRestore(model, bridge, apiResult, linkDeviceToken, callback));
        }

        public void RestoreWithPasswordBackupAsync(LinkAuthModel model, LinkAuthBridge bridge, string userPassword, string generatedPassword, LinkAuth.RestoreLinkAccountCallback callback)
        {
            api.RestoreWithPasswordBackup(model.LinkSessionToken, userPassword, generatedPassword, (apiResult, linkDeviceToken) => OnRestore(model, bridge, apiResult, linkDeviceToken, callback));
        }

        /// <summary>
        /// 復元できたら端末のデバイストークンを差し替える。今のセッションは前のアカウントのものなので捨てる（次の LoginToLinkServer で作り直す）。
        /// </summary>
        private static void OnRestore(LinkAuthModel model, LinkAuthBridge bridge, LinkAPIResult apiResult, string linkDeviceToken, LinkAuth.RestoreLinkAccountCallback callback)
        {
            if (apiResult.IsSuccess)
            {
                bridge.SetLinkDeviceToken(linkDeviceToken);
                model.LinkSessionToken = null;
                callback(new LinkRestoreAccountResult(LinkRestoreAccountResultCode.Success, null), linkDeviceToken);
                return;
            }

            var invalid = apiResult.Code == LinkAPIErrorCode.INVALID_GRANT || apiResult.Code == LinkAPIErrorCode.NOT_FOUND;
            callback(new LinkRestoreAccountResult(invalid ? LinkRestoreAccountResultCode.Invalid : LinkRestoreAccountResultCode.Failure, apiResult), null);
        }

        public void CreateLinkExportTokenAsync(LinkAuthModel model, LinkAuth.CreateLinkExportTokenCallback callback)
        {
            api.CreateLinkExportToken(RequireLinkSessionToken(model), (apiResult, linkExportToken) => callback(apiResult.ToLinkResult(), linkExportToken));
        }

        public void ShowEmailBackupAsync(LinkAuthModel model, LinkAuth.ShowEmailBackupCallback callback)
        {
            api.ShowEmailBackup(RequireLinkSessionToken(model), (apiResult, email) =>
                callback(apiResult.ToLinkResult(), apiResult.IsSuccess && !string.IsNullOrEmpty(email), email));
        }

        public void CreateEmailBackupAsync(LinkAuthModel model, string email, LinkAuth.CreateEmailBackupCallback callback)
        {
            api.CreateEmailBackup(RequireLinkSessionToken(model), email, (apiResult, passcode) =>
                callback(apiResult.IsSuccess ? LinkEmailBackupResult.Success() : new LinkEmailBackupResult(LinkEmailBackupResultCode.Failure, apiResult), passcode));
        }

        public void RegenerateEmailBackupAsync(LinkAuthModel model, LinkAuth.RegenerateEmailBackupCallback callback)
        {
            api.RegenerateEmailBackup(RequireLinkSessionToken(model), (apiResult, passcode) => callback(apiResult.ToLinkResult(), passcode));
        }

        public void DeleteEmailBackupAsync(LinkAuthModel model, LinkAuth.DeleteEmailBackupCallback callback)
        {
            api.DeleteEmailBackup(RequireLinkSessionToken(model), apiResult => callback(apiResult.ToLinkResult()));
        }

        public void RegisterPasswordBackupAsync(LinkAuthModel model, string userPassword, LinkAuth.RegisterPasswordBackupCallback callback)
        {
            api.RegisterPasswordBackup(RequireLinkSessionToken(model), userPassword, (apiResult, registeredUserPassword, generatedPassword) =>
            {
                if (apiResult.IsSuccess)
                {
                    callback(new LinkPasswordBackupResult(LinkPasswordBackupResultCode.Success, null), registeredUserPassword, generatedPassword);
                    return;
                }
                // 送る値はパスワードだけなので、不正なリクエストはパスワードの形式が不正ということ
                var code = apiResult.Code == LinkAPIErrorCode.INVALID_REQUEST
                    ? LinkPasswordBackupResultCode.InvalidUserPasswordFormat
                    : LinkPasswordBackupResultCode.Failure;
                callback(new LinkPasswordBackupResult(code, apiResult), null, null);
            });
        }
    }
}
