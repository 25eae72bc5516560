/*
 * Abstract read-only source of a login token and a restore token. The auth wrapper hands it to the
 * service only for login.
 */
namespace QuateMex.Impl
{
    public abstract class LinkEnvironmentBridge
    {
        /// <summary>
        /// QuateMexのログイントークンを返す。存在しない場合はnull。
        /// </summary>
        public abstract string LinkLoginToken { get; }

        /// <summary>
        /// QuateMexの復元トークン。存在しない場合はnull。
        /// </summary>
        public abstract string LinkRestoreToken { get; }
    }
}
