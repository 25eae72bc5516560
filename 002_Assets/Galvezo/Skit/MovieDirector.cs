/*
 * Plays a movie stored inside a cpk archive, installing the archive when needed, and wires the
 * skip and resize buttons to the player. BindOnPlay binds directly if the archive exists at the
 * install path and reinstalls if that bind fails; when the archive is missing, it installs first
 * and then binds. A successful bind leads to Play. A skip press pauses the player and then either
 * stops it here or hands control to OnSkipButtonPressed, whose handler later resumes or stops
 * playback through Skip.
 */
using System;
using System.IO;
using Galvezo.Movie;
using Galvezo.UI;
using Galvezo.Utility.Config;
using UniRx;
using UnityEngine;

namespace Galvezo.Skit
{
	public class MovieDirector : MonoBehaviour
	{
		[SerializeField]
		private MoviePlayer player;
		[SerializeField]
		private Button skipButton;
		[SerializeField]
		private Button maximaizeButton;
		[SerializeField]
		private Button smalleizeButton;
		[SerializeField]
		private string cpkfileName;

		public event Action OnSkipButtonPressed;
		public event Action OnPlayFinished;

		private MovieResourceInstaller movieInstaller;

		public void BindOnPlay(string fileName, bool inSkitPlayer, Action onError)
		{
			var serverUri = NetworkHost.AssetBundleServerUri;
			// The archive comes from the serialized cpkfileName, and fileName only picks the movie
			// inside it. The skit player reads from the project's StreamingMovie folder instead of
			// the server.
			string sourcePath = serverUri + "assetbundles/Movie/" + cpkfileName;
			if (inSkitPlayer)
			{
				sourcePath = Application.dataPath + "/Galvezo/StreamingMovie/" + cpkfileName;
			}
			string installPath = Path.Combine(MovieResourceInstaller.InstallPath, cpkfileName);

			// 未インストール
			if (!File.Exists(installPath))
			{
				InstallProcess(inSkitPlayer, sourcePath, installPath, () => { PlaybackProcess(installPath, fileName, onError); }, onError);
				return;
			}

			// インストール済み
			player.Bind(
				installPath,
				// 成功
				() => { Play(fileName); },
				// 失敗
				() =>
				{
					// 再インストールで対応
					InstallProcess(inSkitPlayer, sourcePath, installPath, () => { PlaybackProcess(installPath, fileName, onError); }, onError);
				});
		}

		private void OnDestroy()
		{
			if (movieInstaller != null)
				movieInstaller.Dispose();
		}

		private void Play(string fileName)
		{
			player.Play(fileName);
			player.onPlayEnd += () => OnPlayEnd();
			skipButton.onClick.AddListener(OnSkipButton);
			smalleizeButton.onClick.AddListener(player.OnResizeButton);
			maximaizeButton.onClick.AddListener(player.OnResizeButton);

			// 円周回
			player.SetupRotate(OnScreenRotated);
		}

		private void OnSkipButton()
		{
			player.Pause(true);

			// With no subscriber the movie stops at once; otherwise it stays paused until Skip is
			// called.
			if (OnSkipButtonPressed == null)
			{
				player.Stop();
				return;
			}

			OnSkipButtonPressed();
		}

		/// <summary> SkipStopなどで一時停止してきた流れを再開する. </summary>
		public void Skip(bool value)
		{
			if (value)
			{
				player.Stop();
				return;
			}

			player.Pause(false);
		}

		/// <summary> 動画再生終わったとき </summary>
		public void OnPlayEnd()
		{
			if(OnPlayFinished != null)
				OnPlayFinished();
		}

		private void OnScreenRotated(ScreenRotateState rotateState)
		{
			// Portrait shows skip and maximize and hides shrink; any other state shows only
			// shrink.
			if (rotateState == ScreenRotateState.Partrait)
			{
				skipButton.image.enabled = true;
				maximaizeButton.image.enabled = true;
				smalleizeButton.image.enabled = false;
			}
			else
			{
				skipButton.image.enabled = false;
				maximaizeButton.image.enabled = false;
				smalleizeButton.image.enabled = true;
			}


			player.screenRotateState = rotateState;
		}

		private IDisposable StartInstallAsync(bool inSkitPlayer, string sourcePath, Action onCompleted, Action<Exception> onFailed)
		{
			// onCompleted runs when the install coroutine pushes a value, and an error reaches
			// onFailed.
			return Observable
				.FromCoroutine<Unit>((observer) =>
					{
						if(inSkitPlayer)
							return movieInstaller.LocalInstallAsyncInternal(observer, sourcePath);
						
						return movieInstaller.WebInstallAsyncInternal(observer, sourcePath);
					})
				.Subscribe(
					_ => { onCompleted(); },
					exception => { onFailed(exception); });
		}

		private void InstallProcess(bool inSkitPlayer, string sourcePath, string installPath, Action onCompleted, Action onError)
		{
			// The installer is created on the first install and reused afterwards; OnDestroy
			// disposes it.
			if (movieInstaller == null)
				movieInstaller = new MovieResourceInstaller(this);
			
			StartInstallAsync(
				inSkitPlayer,
				sourcePath,
				() => { onCompleted(); },
				_ =>
				{
					// The exception itself is not passed on; the log shows both paths, and the
					// caller only receives onError.
					Debug.LogErrorFormat("動画のインストールに失敗しました。\n{0} -> {1}", sourcePath, installPath);
					onError();
				});
		}

		private void PlaybackProcess(string cpkPath, string fileName, Action onError)
		{
			player.Bind(
				cpkPath,
				() => { Play(fileName); },
				() =>
				{
					Debug.LogErrorFormat("動画のバインドに失敗しました。\n{0} - {1}", cpkPath, fileName);
					onError();
				});
		}
	}
}
