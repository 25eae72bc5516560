/*
 * Plays a CRI Mana movie into this object's Image. Bind loads a CPK through a MovieResourceBinder,
 * and Play then needs that binding to be usable. A coroutine polls the player status and raises
 * onPlayEnd. Once movie info exists, and again after each rotation set up through SetupRotate, the
 * rect is resized through MovieFormChanger. SetupRotate must be called before Pause or
 * OnResizeButton, which use the rotate detector.
 */
using System;
using System.Collections;
using CriMana;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Movie
{
	[RequireComponent(typeof(Image))]
	public class MoviePlayer : MonoBehaviour
	{
		private Image target;
		public ScreenRotateState screenRotateState;

		private CriManaMovieControllerForUI movieController;
		private CriMana.Player Player { get { return movieController.player; } }
		private ScreenRotateDetector rotateDetector;
		private MovieFormChanger formChanger;
		private MovieResourceBinder binder;
		private RectTransform rectTransform;

		private Coroutine waitForPlayEnd;
		public bool IsPause { get; private set; }

		public event Action onPlayEnd;

		private void Awake()
		{
			//動画を描画するImageを取得
			target = gameObject.GetComponent<Image>();
			//動画UIのタップ判定を除外する
			target.raycastTarget = false;
			target.color = new Color(0, 0, 0, 0);

			//ムービーコントローラーを追加
			movieController = gameObject.AddComponent<CriManaMovieControllerForUI>();
			//UIコンポーネントに動画素材を貼付けるための設定
			movieController.useOriginalMaterial = true;
			movieController.target = target;

			formChanger = new MovieFormChanger();

			rectTransform = gameObject.GetComponent<RectTransform>();

			//動画フォーマットが分からないと比率を計算できない
			StartCoroutine(WaitChangeForm());
		}

		public void SetupRotate(Action<ScreenRotateState> onScreenRotated)
		{
			rotateDetector = new ScreenRotateDetector();
			//画面回転時にムービーの比率を更新
			onScreenRotated += _ => UpdateMovieForm();
			rotateDetector.Setup(this, onScreenRotated);
		}

		public void Bind(string fileName, Action onBinded, Action onError)
		{
			// Disposing the previous binder unbinds its CPK before a new one is created, so at
			// most one binding is held.
			if (binder != null)
			{
				binder.Dispose();
				binder = null;
			}

			binder = new MovieResourceBinder(this);
			binder.BindCpk(fileName, onBinded, onError);
		}

		public void Play(string movieName)
		{
			// Play uses binder.CriBinder, so it should follow a Bind whose onBinded has fired.
			Player.SetFile(binder.CriBinder, movieName, CriMana.Player.SetMode.New);
			Player.Start();

			//再生終了を待つコルーチンを開始
			waitForPlayEnd = StartCoroutine(WaitForPlayEnd());
		}

		public void Pause(bool value)
		{
			IsPause = value;
			// While paused, the screen is locked against rotation changes.
			rotateDetector.isScreenLock = value;
			movieController.Pause(value);
		}

		public void Stop()
		{
			Player.Stop();

			//動画をストップしたら親側に通知し、再生終了を待つコルーチンを停止
			if (onPlayEnd != null) onPlayEnd();
			// onPlayEnd was already raised above, and stopping the coroutine keeps WaitForPlayEnd
			// from raising it again when the status reaches Stop.
			if (waitForPlayEnd != null)
			{
				StopCoroutine(waitForPlayEnd);
				waitForPlayEnd = null;
			}
		}

		private IEnumerator WaitForPlayEnd()
		{
			// Polls once per frame. The loop ends on natural completion (PlayEnd) or on an
			// external stop (Stop).
			while (Player.status != CriMana.Player.Status.PlayEnd && Player.status != CriMana.Player.Status.Stop)
			{
				yield return null;
			}

			if (onPlayEnd != null) onPlayEnd();
			waitForPlayEnd = null;
		}

		public void OnResizeButton()
		{
			rotateDetector.ChangeRotateScreen();
		}

		private IEnumerator WaitChangeForm()
		{
			while (Player.movieInfo == null)
			{
				yield return null;
			}

			UpdateMovieForm();
		}

		private void UpdateMovieForm()
		{
			// Rotation can fire before the movie header is read, so the resize is skipped until
			// movie info exists.
			if (Player.movieInfo == null) return;
			//アスペクト比 = 縦 / 横
			var movieAspectRait = (float)Player.movieInfo.dispHeight / Player.movieInfo.dispWidth;
			formChanger.SetAspectScale(rectTransform, movieAspectRait, screenRotateState);
		}

		private void OnDestroy()
		{
			if (waitForPlayEnd != null)
			{
				StopCoroutine(waitForPlayEnd);
			}

			if (binder != null)
			{
				binder.Dispose();
			}
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			// A movie the user paused stays paused when the app returns to the foreground. IsPause
			// true with pauseStatus false still pauses.
			Player.Pause(IsPause || pauseStatus);
		}
	}
}
