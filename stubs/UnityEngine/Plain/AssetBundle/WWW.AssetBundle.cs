// Stand-in for UnityEngine.WWW.assetBundle: the downloaded bytes read as a stand-in bundle (see AssetBundle.cs), once per WWW.
namespace UnityEngine
{
	public partial class WWW
	{
		AssetBundle m_AssetBundle;
		bool m_AssetBundleRead;

		// Null before the download is done, after an error, or when the bytes are not a bundle.
		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || error != null) return null;
				if (!m_AssetBundleRead)
				{
					m_AssetBundleRead = true;
					m_AssetBundle = AssetBundle.LoadFromMemory(bytes);
				}
				return m_AssetBundle;
			}
		}
	}
}
