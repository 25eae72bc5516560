/*
 * Abstract contract for the account-linking calls: creating and exchanging tokens for a link
 * session, and keeping an email or password backup that lets an account be restored later. Each
 * operation is asynchronous and reports through its own delegate. Every delegate receives a
 * LinkAPIResult first, then whatever values the call produces.
 */
namespace QuateMex.Impl {
    public abstract class LinkAuthAPI {
        public delegate void CreateLinkDeviceTokenCallback(LinkAPIResult apiResult, string linkSessionToken);
        public delegate void CreateLinkSessionCallback(LinkAPIResult apiResult, string linkSessionToken);
        public delegate void ConsumeLinkLoginTokenCallback(LinkAPIResult apiResult, string linkSessionToken);
        public delegate void CreateLinkExportTokenCallback(LinkAPIResult apiResult, string linkExportToken);
        public delegate void ConsumeLinkRestoreTokenCallback(LinkAPIResult apiResult, string linkSessionToken);
        public delegate void ShowEmailBackupCallback(LinkAPIResult apiResult, string email);
        public delegate void CreateEmailBackupCallback(LinkAPIResult apiResult, string code);
        public delegate void RegenerateEmailBackupCallback(LinkAPIResult apiResult, string code);
        /// <summary>
        /// Restoring by email or by password yields a value named linkDeviceToken, which is the
        /// same kind of input that CreateLinkSession takes.
        /// </summary>
        public delegate void RestoreWithEmailBackupCallback(LinkAPIResult apiResult, string linkDeviceToken);
        public delegate void DeleteEmailBackupCallback(LinkAPIResult apiResult);
        /// <summary>
        /// Reports two values: the password the user supplied and a generated one.
        /// RestoreWithPasswordBackup takes both of them back.
        /// </summary>
        public delegate void RegisterPasswordBackupCallback(LinkAPIResult apiResult, string userPassword, string generatedPassword);
        public delegate void RestoreWithPasswordBackupCallback(LinkAPIResult apiResult, string linkDeviceToken);
    
        /// <summary>
        /// Most later methods take a linkSessionToken. That matches the value returned by the
        /// session, login-token and restore-token callbacks.
        /// </summary>
        public abstract void CreateLinkDeviceToken(CreateLinkDeviceTokenCallback callback);
        public abstract void CreateLinkSession(string linkDeviceToken, CreateLinkSessionCallback callback);
        public abstract void ConsumeLinkLoginToken(string linkLoginToken, ConsumeLinkLoginTokenCallback callback);
        public abstract void CreateLinkExportToken(string linkSessionToken, CreateLinkExportTokenCallback callback);
        public abstract void ConsumeLinkRestoreToken(string linkRestoreToken, ConsumeLinkRestoreTokenCallback callback);

        /// <summary>
        /// Every email backup call acts on a session token. Create and Regenerate report a code,
        /// and RestoreWithEmailBackup later takes that code together with the email.
        /// </summary>
        public abstract void ShowEmailBackup(string linkSessionToken, ShowEmailBackupCallback callback);
        public abstract void CreateEmailBackup(string linkSessionToken, string email, CreateEmailBackupCallback callback);
        public abstract void RegenerateEmailBackup(string linkSessionToken, RegenerateEmailBackupCallback callback);
        public abstract void RestoreWithEmailBackup(string linkSessionToken, string email, string code, RestoreWithEmailBackupCallback callback);
        public abstract void DeleteEmailBackup(string linkSessionToken, DeleteEmailBackupCallback callback);

        public abstract void RegisterPasswordBackup(string linkSessionToken, string userPassword, RegisterPasswordBackupCallback callback);
        public abstract void RestoreWithPasswordBackup(string linkSessionToken, string userPassword, string generatedPassword, RestoreWithPasswordBackupCallback callback);
    }
}
