// Stand-in for UnityEngine.AssetBundleCreateRequest and AssetBundleRequest: the asynchronous forms of AssetBundle's loads, done at once.
namespace UnityEngine
{
	public class AssetBundleCreateRequest : AsyncOperation
	{
		readonly AssetBundle m_AssetBundle;

		internal AssetBundleCreateRequest(AssetBundle assetBundle)
		{
			m_AssetBundle = assetBundle;
			Finish();
		}

		public AssetBundle assetBundle { get { return m_AssetBundle; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		readonly Object m_Asset;

		internal AssetBundleRequest(Object asset)
		{
			m_Asset = asset;
			Finish();
		}

		public Object asset { get { return m_Asset; } }

		public Object[] allAssets { get { return m_Asset != null ? new Object[] { m_Asset } : new Object[0]; } }
	}
}
