/*
 * Maps device orientation to ScreenRotateState and reports changes through one callback. Setup
 * reports the current state at once, then a coroutine on the parent polls the orientation every
 * frame. ChangeRotateScreen and the poll both go through Notify, which updates the shared state
 * before calling back.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Galvezo.Movie
{
	/// <summary>
	/// 端末の向きを検出して、ムービーを表示する向きを通知する
	/// ボタンでの切り替え(ChangeRotateScreen)もここから通知する
	/// </summary>
	public class ScreenRotateDetector
	{
		/// <summary>
		/// 画面の向きを固定する(一時停止中など)
		/// </summary>
		public bool isScreenLock;

		private ScreenRotateState state = ScreenRotateState.Partrait;
		private Action<ScreenRotateState> onScreenRotated;

		/// <summary>
		/// 検出を開始する。検出はparentのコルーチンで毎フレーム行う
		/// </summary>
		public void Setup(MonoBehaviour parent, Action<ScreenRotateState> onScreenRotated)
		{
			this.onScreenRotated = onScreenRotated;
			Notify(state);
			parent.StartCoroutine(Detect());
		}

		/// <summary>
		/// 縦と横を切り替える
		/// </summary>
		public void ChangeRotateScreen()
		{
			// From Left or Right this returns to Partrait; from Partrait it always picks Left.
			Notify(state == ScreenRotateState.Partrait ? ScreenRotateState.Left : ScreenRotateState.Partrait);
		}

		private IEnumerator Detect()
		{
			var last = Input.deviceOrientation;
			while (true)
			{
				yield return null;

				var orientation = Input.deviceOrientation;
				if (orientation == last)
				{
					continue;
				}
				// The raw value is remembered even when the change is skipped. A turn made while
				// isScreenLock is set is therefore not reported after unlocking until the device
				// turns again. Face-up and face-down map to Unknown and are ignored.
				last = orientation;

				var next = ToState(orientation);
				if (isScreenLock || next == ScreenRotateState.Unknown || next == state)
				{
					continue;
				}
				Notify(next);
			}
		}

		private static ScreenRotateState ToState(DeviceOrientation orientation)
		{
			switch (orientation)
			{
				case DeviceOrientation.Portrait:
					return ScreenRotateState.Partrait;
				case DeviceOrientation.LandscapeLeft:
					return ScreenRotateState.Left;
				case DeviceOrientation.LandscapeRight:
					return ScreenRotateState.Right;
				default:
					return ScreenRotateState.Unknown;
			}
		}

		private void Notify(ScreenRotateState next)
		{
			state = next;
			if (onScreenRotated != null)
			{
				onScreenRotated(next);
			}
		}
	}
}
