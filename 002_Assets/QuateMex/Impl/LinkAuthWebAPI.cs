/*
 * Implements the auth Web API by sending one LinkWebAPIRequest per call, each to its own endpoint
 * under the configured base URL. Each method builds a success handler that reads one or two fields
 * from the JSON response and reports LinkAPIResult.Success, and an error handler that forwards the
 * failure result with null in place of the values. Results arrive later through the caller's
 * callback, because the request runs as a coroutine and the method returns at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuateMex.Impl
{
    public class LinkAuthWebAPI : LinkAuthAPI
    {
        /// <summary>
        /// Shared by every request; supplies the base URL and access token used for each call.
        /// </summary>
        private LinkConfig config;

        public LinkAuthWebAPI(LinkConfig config)
        {
            this.config = config;
        }

        /// <summary>
        /// Posts with no parameters of its own; the request still adds OS name, OS version, device
        /// model and, when device tracking is on, the idfv.
        /// </summary>
        public override void CreateLinkDeviceToken(CreateLinkDeviceTokenCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                // A response without this field still reports success, with the token set to
                // whatever default the helper returns.
                string linkDeviceToken = response.GetStringOrDefault("link_device_token");
                callback(LinkAPIResult.Success(), linkDeviceToken);
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                callback(error, null);
            };

            new LinkWebAPIRequest(config, "/auth/devices")
                .Post(onComplete, onError);
        }

        /// <summary>
        /// Exchanges a device token for a session token; the session token is the input most other
        /// calls in this class take.
        /// </summary>
        public override void CreateLinkSession(string linkDeviceToken, CreateLinkSessionCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                string linkSessionToken = response.GetStringOrDefault("link_session_token");
                callback(LinkAPIResult.Success(), linkSessionToken);
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                callback(error, null);
            };

            // A new dictionary per call is required because the request adds the device fields to
            // it.
            var param = new Dictionary<string, object>
            {
                {"link_device_token", linkDeviceToken}
            };

            new LinkWebAPIRequest(config, "/auth/sessions")
                .Post(param, onComplete, onError);
        }

        /// <summary>
        /// Trades a one-time login token for a session token by posting it to the consume endpoint.
        /// </summary>
        public override void ConsumeLinkLoginToken(string linkLoginToken, ConsumeLinkLoginTokenCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                string linkSessionToken = response.GetStringOrDefault("link_session_token");
                callback(LinkAPIResult.Success(), linkSessionToken);
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                callback(error, null);
            };

            var param = new Dictionary<string, object>
            {
                {"link_login_token", linkLoginToken}
            };

            new LinkWebAPIRequest(config, "/auth/login_tokens/consume")
                .Post(param, onComplete, onError);
        }

        /// <summary>
        /// Posts the session token and hands back the export token from the response; on error the
        /// token is null.
        /// </summary>
        public override void CreateLinkExportToken(string linkSessionToken, CreateLinkExportTokenCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                string linkExportToken = response.GetStringOrDefault("link_export_token");
                callback(LinkAPIResult.Success(), linkExportToken);
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                callback(error, null);
            };

            var param = new Dictionary<string, object>
            {
                {"link_session_token", linkSessionToken}
            };

            new LinkWebAPIRequest(config, "/auth/export_tokens")
                .Post(param, onComplete, onError);
        }

        /// <summary>
        /// Yields a device token rather than a session token, so it can be fed to CreateLinkSession
        /// to obtain a session.
        /// </summary>
        public override void ConsumeLinkRestoreToken(string linkRestoreToken, ConsumeLinkRestoreTokenCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                string linkDeviceToken = response.GetStringOrDefault("link_device_token");
                callback(LinkAPIResult.Success(), linkDeviceToken);
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                callback(error, null);
            };

            var param = new Dictionary<string, object>
            {
                {"link_restore_token", linkRestoreToken}
            };

            new LinkWebAPIRequest(config, "/auth/restore_tokens/consume")
                .Post(param, onComplete, onError);
        }

        /// <summary>
        /// The only GET in this class: the session token travels in the query string rather than a
        /// JSON body. It shares its path with CreateEmailBackup and is told apart by the HTTP
        /// method.
        /// </summary>
        public override void ShowEmailBackup(string linkSessionToken, ShowEmailBackupCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                string email = response.GetStringOrDefault("email");
                callback(LinkAPIResult.Success(), email);
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                callback(error, null);
            };

            var param = new Dictionary<string, object>
            {
                {"link_session_token", linkSessionToken}
            };

            new LinkWebAPIRequest(config, "/auth/registration")
                .Get(param, onComplete, onError);
        }

        /// <summary>
        /// Sends the session token and email together; the response's code field is what the caller
        /// receives on success.
        /// </summary>
        public override void CreateEmailBackup(string linkSessionToken, string email, CreateEmailBackupCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                string code = response.GetStringOrDefault("code");
                callback(LinkAPIResult.Success(), code);
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                callback(error, null);
            };

            var param = new Dictionary<string, object>
            {
                {"link_session_token", linkSessionToken},
                {"email", email}
            };

            new LinkWebAPIRequest(config, "/auth/registration")
                .Post(param, onComplete, onError);
        }

        /// <summary>
        /// Asks for a new code for an existing email registration; the code is read from the same
        /// field CreateEmailBackup uses.
        /// </summary>
        public override void RegenerateEmailBackup(string linkSessionToken, RegenerateEmailBackupCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                string code = response.GetStringOrDefault("code");
                callback(LinkAPIResult.Success(), code);
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                callback(error, null);
            };

            var param = new Dictionary<string, object>
            {
                {"link_session_token", linkSessionToken}
            };

            new LinkWebAPIRequest(config, "/auth/registration/regenerate")
                .Post(param, onComplete, onError);
        }

        /// <summary>
        /// Sends the session token, email and code in one body and yields a device token on
        /// success.
        /// </summary>
        public override void RestoreWithEmailBackup(string linkSessionToken, string email, string code, RestoreWithEmailBackupCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                string linkDeviceToken = response.GetStringOrDefault("link_device_token");
                callback(LinkAPIResult.Success(), linkDeviceToken);
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                callback(error, null);
            };

            var param = new Dictionary<string, object>
            {
                {"link_session_token", linkSessionToken},
                {"email", email},
                {"code", code}
            };

            new LinkWebAPIRequest(config, "/auth/registration/restore")
                .Post(param, onComplete, onError);
        }

        /// <summary>
        /// The callback takes only a result, since nothing is read from the response on success.
        /// </summary>
        public override void DeleteEmailBackup(string linkSessionToken, DeleteEmailBackupCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                // The response body is ignored; any status below 400 with a valid JSON object
                // counts as success.
                callback(LinkAPIResult.Success());
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                callback(error);
            };

            var param = new Dictionary<string, object>
            {
                {"link_session_token", linkSessionToken}
            };

            new LinkWebAPIRequest(config, "/auth/registration/delete")
                .Post(param, onComplete, onError);
        }

        /// <summary>
        /// Sends the user's password and returns both the password the server reports back and a
        /// server-generated password; on error both are null. These two values are the inputs
        /// RestoreWithPasswordBackup takes.
        /// </summary>
        public override void RegisterPasswordBackup(string linkSessionToken, string userPassword, RegisterPasswordBackupCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                string outUserPassword = response.GetStringOrDefault("user_password");
                string generatedPassword = response.GetStringOrDefault("generated_password");
                callback(LinkAPIResult.Success(), outUserPassword, generatedPassword);
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                callback(error, null, null);
            };

            var param = new Dictionary<string, object>
            {
                {"link_session_token", linkSessionToken},
                {"user_password", userPassword}
            };

            new LinkWebAPIRequest(config, "/auth/restore_passwords/register")
                .Post(param, onComplete, onError);
        }

        /// <summary>
        /// Posts the session token with both passwords and yields a device token on success, or
        /// null on error.
        /// </summary>
        public override void RestoreWithPasswordBackup(string linkSessionToken, string userPassword, string generatedPassword, RestoreWithPasswordBackupCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                string outLinkDeviceToken = response.GetStringOrDefault("link_device_token");
                callback(LinkAPIResult.Success(), outLinkDeviceToken);
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                callback(error, null);
            };

            var param = new Dictionary<string, object>
            {
                {"link_session_token", linkSessionToken},
                {"user_password", userPassword},
                {"generated_password", generatedPassword}
            };

            new LinkWebAPIRequest(config, "/auth/restore_passwords/restore")
                .Post(param, onComplete, onError);
        }
    }
}
