/*
 * Logger bridge that only stores the listener flag and discards every message passed to NativeLog.
 */
namespace QuateMex.Impl
{
    public class LinkLoggerDummyBridge : LinkLoggerBridge
    {
        public LinkLoggerDummyBridge()
        {
        }

        public override bool NativeLogListenerEnabled
        {
            get; set;
        }

        public override void NativeLog(string message) { }
    }
}
