/*
 * Loads tutorial prefabs from the Resources folder under "Tutorial/" into a static cache shared by
 * every caller. LoadResources starts one coroutine-backed load per name and completes when all of
 * them have finished. GetOrDefaultPrefab reads entries back by prefab name, and ReleasePrefabCache
 * removes them. Entries stay until they are released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Galvezo.Models.Tutorial
{
	public class TutorialResourceHolder
	{
		/// <summary>
		/// リソースが置いてある場所
		/// </summary>
		private static readonly string resourcePath = "Tutorial/";
		/// <summary>
		/// プレハブを格納しているディクショナリ
		/// </summary>
		private static Dictionary<string, GameObject> prefabCaches = new Dictionary<string, GameObject>();

		/// <summary>
		/// 指定したファイルのロードを行う
		/// </summary>
		/// <returns>ロード完了時の処理</returns>
		/// <param name="fileNames">ロードする対象のファイル名リスト</param>
		public static IObservable<Unit> LoadResources(IEnumerable<string> fileNames)
		{
			// Each name gets the "Tutorial/" prefix. For example,
			// "TutorialGuide_003_QuestList-Agree" loads
			// "Tutorial/TutorialGuide_003_QuestList-Agree".
			return Observable.WhenAll(fileNames.Select(name => LoadResource(resourcePath + name)));
		}

		/// <summary>
		/// 指定したファイルのロードを行う
		/// </summary>
		/// <returns>ロード完了時の処理</returns>
		/// <param name="filePath">ファイルのパス</param>
		private static IObservable<Unit> LoadResource(string filePath)
		{
			return Observable.FromCoroutine(() => LoadResourceAsync(filePath));
		}

		/// <summary>
		/// リソースを非同期かつ並列で読み込む
		/// </summary>
		private static System.Collections.IEnumerator LoadResourceAsync(string filePath)
		{
			//読み込み済みの場合はスキップ
			if (prefabCaches.ContainsKey(filePath))
			{
				yield break;
			}

			var resourceRequest = Resources.LoadAsync<GameObject>(filePath);
			yield return resourceRequest;
			// The cast yields null when nothing was found at the path or the asset is not a
			// GameObject.
			var loadedObject = resourceRequest.asset as GameObject;
			if (loadedObject == null)
			{
				// A failed load only logs and ends the coroutine without an error, so the combined
				// LoadResources observable still completes.
				Debug.LogErrorFormat("チュートリアル用Resourceの読み込みに失敗しました - " + filePath);
				yield break;
			}

			//プレハブを一時的に格納する
			if (!prefabCaches.ContainsKey(loadedObject.name))
			{
				// The prefab is stored under the loaded asset's name, without the folder prefix.
				// That is the key GetOrDefaultPrefab and ReleasePrefabCache use.
				prefabCaches.Add(loadedObject.name, loadedObject);
			}
		}

		/// <summary>
		/// プレハブキャッシュをリリースする
		/// </summary>
		/// <param name="releaseResourceNames">リリースするプレハブ名</param>
		public static void ReleasePrefabCache(IEnumerable<string> releaseResourceNames)
		{
			foreach (var resourceName in releaseResourceNames)
			{
				// Names that are not in the cache are ignored.
				prefabCaches.Remove(resourceName);
			}
		}

		/// <summary>
		/// 格納されているプレハブを取得する
		/// なければnullを返す
		/// </summary>
		public static GameObject GetOrDefaultPrefab(string prefabName)
		{
			if (!prefabCaches.ContainsKey(prefabName))
			{
				return null;
			}
			return prefabCaches[prefabName];
		}
	}
}
