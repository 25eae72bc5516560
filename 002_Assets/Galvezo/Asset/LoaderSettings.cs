using UnityEngine;

namespace Galvezo.Asset
{
	/// <summary>
	/// Loaderの設定を管理するクラス
	/// </summary>
	public static class LoaderSettings
	{
		// アセットバンドルの読み込み元をStreamingAssetsとする場合はtrue
		public static bool IsSimulatedAssetBundle { get; set; }
	}
}
