// Stands in for the QuateMex SDK core: the SDK's busy indicator, a native spinner on a device; drawing only, so nothing to do here.
namespace QuateMex.UI
{
    public static class LinkActivityIndicator
    {
        public static void Start()
        {
        }

        public static void Stop()
        {
        }
    }
}
