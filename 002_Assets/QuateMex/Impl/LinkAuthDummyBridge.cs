/*
 * Auth bridge that needs no native code. Initialize does nothing, GetIdfv returns an empty string,
 * and the device token is kept only in a field.
 */
namespace QuateMex.Impl
{
    public class LinkAuthDummyBridge : LinkAuthBridge
    {
        /// <summary>
        /// Starts null and is never persisted, so a new instance does not see a token set on an
        /// earlier one.
        /// </summary>
        private string linkDeviceToken;

        public LinkAuthDummyBridge()
        {
        }

        public override void Initialize(LinkConfig linkConfig) { }

        public override string GetIdfv() { return string.Empty; }

        public override string GetLinkDeviceToken()
        {
            return this.linkDeviceToken;
        }

        public override void SetLinkDeviceToken(string linkDeviceToken)
        {
            this.linkDeviceToken = linkDeviceToken;
        }
    }
}
