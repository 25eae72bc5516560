/*
 * Plays a battle skit while the window is open, and keeps cut-ins limited the whole time. Play
 * looks up the frames for an id and runs PlayLoop, which skips frames already covered by the
 * elapsed time. Each remaining frame's character and balloon is shown for its duration, and the
 * window closes when the loop ends. Cancel for the current id clears everything and closes after
 * half a second. PlayNext and PlayInternal also let the skit advance frame by frame.
 */
using Galvezo.Effect;
using Galvezo.Utility;
using SolteRex;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Galvezo.UI.Skit.Battle
{
	/// <summary>
	/// バトルスキットの再生
	/// </summary>
	public class BattleSkit : Window
	{
		[SerializeField]
		private BattleSkitCharacter characterPrefab;
		[SerializeField]
		private BattleSkitTextFrame textFramePrefab;

		private BattleSkitCharacter currentCharacter;
		private List<BattleSkitTextFrame> textFrameList = new List<BattleSkitTextFrame>();
		private BattleSkitId currentPlayId;
		private IDisposable disposable;

		public override void OnOpen()
		{
			CutInPlayer.IsLimited = true;	// スキットが再生されている間はカットインを再生させない
			base.OnOpen();
		}

		public override void OnClose()
		{
			CutInPlayer.IsLimited = false;	// スキットが再生されている間はカットインを再生させない

			Dispose();
			base.OnClose();
		}

		/// <summary>
		/// Resets all skit state; Play calls it first, so a new skit replaces whatever was running.
		/// </summary>
		protected void Dispose()
		{
			currentPlayId = null;

			ForceLeave();

			disposable?.Dispose();
		}

		protected void ForceLeave()
		{
			if (currentCharacter != null)
			{
				currentCharacter.Leave();
				currentCharacter = null;
			}

			if (textFrameList.Any())
			{
				textFrameList.ForEach(x => x.ForceLeave());
				textFrameList.Clear();
			}
		}

		public void Play(BattleSkitId id, Milliseconds elapsed)
		{
			Dispose();

			currentPlayId = id;

			var frames = Singleton<Locator>.Instance.BattleSkit.GetFrames(id);
			if (!frames.Any())
			{
				CloseWindow();
				return;
			}

			// The coroutine's completion triggers CloseWindow; the subscription is disposed with
			// this component.
			disposable = Observable.FromCoroutine(_ => PlayLoop(frames, elapsed))
				.Subscribe(_ => CloseWindow())
				.AddTo(this);
		}

		public void Cancel(BattleSkitId id)
		{
			// 再生中のスキットのキャンセルの要求でない場合は無視
			if (currentPlayId != id) return;

			Dispose();

			// The half-second delay before closing leaves time for the 0.15 s leave fades started
			// by ForceLeave.
			disposable = Observable.Timer(TimeSpan.FromSeconds(0.5f))
				.Subscribe(_ => CloseWindow())
				.AddTo(this);
		}

		private IEnumerator PlayLoop(BattleSkitFrame[] frames, Milliseconds elapsed)
		{
			// 指定時間のmillisecondsを読み取る
			var seconds = (float)System.TimeSpan.FromMilliseconds(elapsed.Value).TotalSeconds;

			// Example: 2500 ms and durations 1, 2, 3. Frame 0 is skipped, leaving 1.5 s. Frame 1
			// starts 1.5 s in and waits 0.5 s. Frame 2 then plays its full 3 s.
			for (int i = 0; i < frames.Length; i++)
			{
				if (seconds >= frames[i].duration)
				{
					seconds -= frames[i].duration;
					continue;
				}

				PlayInternal(frames[i], seconds);
				yield return new WaitForSeconds(frames[i].duration - seconds);

				seconds = 0;
			}

			// Clears the last character and balloon, then waits 0.5 s for their fades before the
			// coroutine completes.
			ForceLeave();
			yield return new WaitForSeconds(0.5f);
		}

		/// <summary>
		/// 指定されたスキットの設定に合わせて再生を行う
		/// </summary>
		/// <param name="setting">適用するスキットの設定</param>
		/// <param name="elapsed">経過時間</param>
		/// <param name="onComplete">テキスト送りに合わせて再生する際はここで送り先を宣言する</param>
		protected void PlayInternal(BattleSkitFrame setting, float elapsed, Action onComplete = null)
		{
			// キャラクターがいなければ新しく生成し、いればCrossFadeを行う
			if (currentCharacter == null)
			{
				// The first frame creates the character with a fade-in; later frames only
				// cross-fade its sprite.
				currentCharacter = Instantiate(characterPrefab, transform, false);
				currentCharacter.Appear(setting.iconId, setting.useIcon, setting.position, setting.scale);
			}
			else
			{
				currentCharacter.Crossfade(setting.iconId, setting.useIcon, setting.position, setting.scale);
			}

			// すでに有効なTextFrameは退場させ、新しいものを生成する（退場しているのは除く）
			textFrameList.ForEach(x => x.Leave());
			textFrameList = textFrameList.Where(x => !x.IsDelete).ToList();

			var textFrame = Instantiate(textFramePrefab, transform, false);
			if (textFrameList.Count == 0)
			{
				textFrame.Appear(setting.baloon, setting.message, elapsed, onComplete);
			}
			else
			{
				textFrame.Next(setting.baloon, setting.message, elapsed, onComplete);
			}
			textFrameList.Add(textFrame);
		}

		/// <summary>
		/// 設定に従い、スキットを次に進める
		/// </summary>
		/// <returns>送ることに成功した場合はtrueを、テキスト送りにより失敗した場合はfalseを返す</returns>
		protected bool PlayNext(BattleSkitFrame setting, Action onComplete = null)
		{
			// While any balloon is still revealing text, the first call only completes the text
			// and returns false; a second call advances.
			if (textFrameList.Any(x => !x.IsCompleted))
			{
				ForceDisplayText();
				return false;
			}

			PlayInternal(setting, 0, onComplete);
			return true;
		}

		protected void ForceDisplayText()
		{
			textFrameList.ForEach(x => x.ForceDisplayText());
		}
	}
}
