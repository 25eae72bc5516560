// Stand-in for UnityEngine.SystemInfo: describes the machine the stand-in runs on; every render texture format is supported.
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        public static string deviceModel
        {
            get { return "PC (" + RuntimeInformation.OSArchitecture + ")"; }
        }

        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
    }
}
