/*
 * Builds the server and debug locations for asset bundles and the manifest from the current
 * runtime platform's folder name.
 */
using UnityEngine;
using System;
using Galvezo.Utility;
using System.IO;

namespace Galvezo.Asset.AssetBundle
{
	public static class Platform
	{
		static string folder;

		public static string GetFolder(RuntimePlatform platform) {
			switch(platform) {
			case RuntimePlatform.Android: return "Android";
			case RuntimePlatform.IPhonePlayer: return "iOS";
			case RuntimePlatform.WindowsPlayer: return "Windows";
			case RuntimePlatform.OSXPlayer: 
				return "OSX";
            default:
				// Unsupported platforms log an error and return null.
				Debug.LogErrorFormat("Not implemented platform {0}", platform.ToString());
				return null;
			}
		}

		public static string Folder {
			get {
				// A null result is not cached, so an unsupported platform is looked up again on
				// every access.
				if (!string.IsNullOrEmpty(folder)) return folder;

				folder = GetFolder(Application.platform);
				return folder;
			}
		}

		public static Uri BaseUri
		{
			get
			{
				string host = Utility.Config.NetworkHost.AssetBundleServerUri + "assetbundles/Production/";
				return new Uri(string.Format("{0}/{1}/", host, Folder));
			}
		}
		public static Uri DebugFolderUri
		{
			get
			{
				return new Uri(Application.dataPath + "/../Debug/");
			}
		}
		public static Uri AssetBundleUri(string assetBundleName)
		{
			var debugAssetBundleUri = DebugAssetBundle(assetBundleName);
			return debugAssetBundleUri != null ? debugAssetBundleUri : new Uri(BaseUri, assetBundleName);
		}
		public static Uri DebugAssetBundle(string assetBundleName)
		{
			// Always returns null, so AssetBundleUri resolves to BaseUri plus the bundle name.
			return null;
		}
		public static Uri ManifestUri
		{
			get
			{
				// A local file named after the platform folder under Debug takes precedence over
				// the server manifest; for Android, the server fallback is BaseUri plus "Android".
				var debugManifestUri = new Uri(DebugFolderUri, Folder);
				return File.Exists(debugManifestUri.AbsolutePath) ? debugManifestUri : new Uri(BaseUri, Folder);
			}
		}
	}
}
