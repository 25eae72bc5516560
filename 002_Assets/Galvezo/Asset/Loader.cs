/*
 * Loads an asset of type AssetT through AssetBundle.Loader.CacheLoadAsync, which, per the summary
 * below, hands back a cached copy when one is still held. Every overload funnels into the
 * five-argument form and passes null for any callback the caller leaves out.
 */
using System;
using UniRx;
using UnityEngine;
using Galvezo.Sound;

namespace Galvezo.Asset
{
	public class Loader<AssetT> : AbstractLoader<AssetT> where AssetT : UnityEngine.Object
	{
		/// <summary>
		/// AssetBundleからAssetを取得し、キャッシュに格納する。
		/// キャッシュが残っていたらそれを返してキャッシュを更新する。
		/// </summary>
		public IObservable<AssetT> CacheLoadAsync(AssetBundlePath assetBundlePath, AssetPath assetPath, Action<Exception> onError, Action onTimeout, Action<float> onProgress)
		{
			// DoOnError only runs the optional callback as a side effect. The error still reaches
			// subscribers, so callers must handle it whether or not they passed onError.
			return AssetBundle.Loader.CacheLoadAsync<AssetT>(assetBundlePath, assetPath, onTimeout, onProgress)
				.DoOnError(e => { if (onError != null) onError(e); });
		}
		public IObservable<AssetT> CacheLoadAsync(AssetBundlePath assetBundlePath, AssetPath assetPath, Action<Exception> onError, Action onTimeout)
		{
			return CacheLoadAsync(assetBundlePath, assetPath, onError, onTimeout, null);
		}
		public IObservable<AssetT> CacheLoadAsync(AssetBundlePath assetBundlePath, AssetPath assetPath, Action<float> onProgress)
		{
			return CacheLoadAsync(assetBundlePath, assetPath, null, null, onProgress);
		}
		public IObservable<AssetT> CacheLoadAsync(AssetBundlePath assetBundlePath, AssetPath assetPath)
		{
			return CacheLoadAsync(assetBundlePath, assetPath, null, null, null);
		}
	}
}
