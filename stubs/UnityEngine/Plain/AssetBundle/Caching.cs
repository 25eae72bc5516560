// Stand-in for UnityEngine.Caching: the bundle cache; the stand-in keeps no bundles on disk, so it is always ready and clearing it always succeeds.
namespace UnityEngine
{
	public sealed class Caching
	{
		public static bool ready { get { return true; } }

		public static bool ClearCache() { return true; }
	}
}
