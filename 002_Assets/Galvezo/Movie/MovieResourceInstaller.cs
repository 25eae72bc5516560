/*
 * Copies or downloads movie files into a fixed Movie folder under CriWare.installTargetPath. Each
 * job runs as a coroutine that reports one Unit and then completion, or an error, to the given
 * observer. Both jobs finish with Install, which writes through a temporary file. The coroutines
 * stop without notifying the observer when the parent MonoBehaviour has been destroyed, and
 * Dispose aborts a download that is in progress.
 */
using System;
using System.Collections;
using System.IO;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;

namespace Galvezo.Movie
{
	/// <summary>
	/// ムービー(cpk)を CriWare.installTargetPath/Movie/ にインストールする
	/// インストール中に親(parent)が破棄されたら中止する
	/// </summary>
	public class MovieResourceInstaller : IDisposable
	{
		private static readonly string InstallDirectory = "Movie/";
		private static readonly int TimeoutSeconds = 60;

		private MonoBehaviour parent;
		private UnityWebRequest request;

		public static string InstallPath
		{
			get { return Path.Combine(CriWare.installTargetPath, InstallDirectory); }
		}

		public MovieResourceInstaller(MonoBehaviour parent)
		{
			this.parent = parent;
		}

		/// <summary>
		/// インストール済みのムービーを全て削除する
		/// </summary>
		public static void ClearCache()
		{
			var directory = new DirectoryInfo(InstallPath);
			if (!directory.Exists)
			{
				return;
			}
			// Only files directly in the folder are deleted; subfolders stay.
			foreach (var file in directory.GetFiles())
			{
				file.Delete();
			}
		}

		/// <summary>
		/// ローカルのファイルをコピーしてインストールする
		/// </summary>
		public IEnumerator LocalInstallAsyncInternal(IObserver<Unit> observer, string sourcePath)
		{
			// Waits one frame so the caller regains control before any file I/O, then checks
			// whether the parent is still alive.
			yield return null;
			if (parent == null)
			{
				yield break;
			}

			try
			{
				Install(sourcePath, File.ReadAllBytes(sourcePath));
			}
			catch (Exception e)
			{
				observer.OnError(e);
				yield break;
			}

			observer.OnNext(Unit.Default);
			observer.OnCompleted();
		}

		/// <summary>
		/// サーバーからダウンロードしてインストールする
		/// </summary>
		public IEnumerator WebInstallAsyncInternal(IObserver<Unit> observer, string sourcePath)
		{
			request = UnityWebRequest.Get(sourcePath);
			request.timeout = TimeoutSeconds;
			var operation = request.SendWebRequest();
			while (!operation.isDone)
			{
				yield return null;
				// Dispose sets request to null, which also ends the loop here without any observer
				// callback.
				if (parent == null || request == null)
				{
					yield break;
				}
			}

			// Error and data are read before Dispose because the request and its handler can't be
			// used afterwards.
			var error = request.error;
			var bytes = request.downloadHandler.data;
			request.Dispose();
			request = null;

			if (!string.IsNullOrEmpty(error))
			{
				observer.OnError(new Exception(error));
				yield break;
			}

			try
			{
				Install(sourcePath, bytes);
			}
			catch (Exception e)
			{
				observer.OnError(e);
				yield break;
			}

			observer.OnNext(Unit.Default);
			observer.OnCompleted();
		}

		//一時ファイルに書いてから置き換える(書き込み途中のファイルを残さない)
		private static void Install(string sourcePath, byte[] bytes)
		{
			Directory.CreateDirectory(InstallPath);
			var installPath = Path.Combine(InstallPath, Path.GetFileName(sourcePath));
			var temporaryPath = installPath + ".tmp";
			File.WriteAllBytes(temporaryPath, bytes);
			// File.Move throws when the target exists, so the old file is deleted first; for
			// example, movie.cpk is written as movie.cpk.tmp and then renamed.
			if (File.Exists(installPath))
			{
				File.Delete(installPath);
			}
			File.Move(temporaryPath, installPath);
		}

		public void Dispose()
		{
			if (request != null)
			{
				request.Abort();
				request.Dispose();
				request = null;
			}
		}
	}
}
