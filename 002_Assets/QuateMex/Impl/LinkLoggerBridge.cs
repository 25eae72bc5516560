/*
 * Abstract logger that writes native log lines and switches forwarding of native logs on or off.
 */
namespace QuateMex.Impl
{
    public abstract class LinkLoggerBridge
    {
        public abstract bool NativeLogListenerEnabled { get; set; }

        public abstract void NativeLog(string message);
    }
}
