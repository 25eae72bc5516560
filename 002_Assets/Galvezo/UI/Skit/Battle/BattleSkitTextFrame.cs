/*
 * Speech balloon with typewriter text. Appear scales the frame in and Next fades it in; both start
 * SetText after their tween. SetText reveals one character per SecondsPerCharacter, jumping over
 * whole rich-text tags. IsCompleted makes onComplete fire at most once across natural completion,
 * errors, ForceDisplayText and ForceLeave. leaveCount makes the first Leave only nudge the balloon
 * and the second destroy it.
 */
using System;
using Galvezo.Utility;
using SolteRex;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0219

namespace Galvezo.UI.Skit.Battle
{
	public class BattleSkitTextFrame : MonoBehaviour
	{
		[SerializeField]
		private MultiSpriteImage frame;

		private IDisposable disposable;
		private int leaveCount;
		private Action onComplete;
		/// <summary>
		/// テキスト送りを省略する場合に使用する完全なテキスト情報
		/// </summary>
		private string completedText;

		/// <summary>
		/// 削除の準備が整っているかどうか
		/// </summary>
		public bool IsDelete
		{
			// Reaches two either after two Leave calls or immediately through ForceLeave.
			get { return leaveCount >= 2; }
		}

		/// <summary>
		/// バルーンが出現して、テキスト送りが完了しているかどうか
		/// </summary>
		public bool IsCompleted { get; private set; }

		/// <summary>
		/// フレームが出現して、テキストを表示する
		/// </summary>
		public void Appear(int frameType, string text, float elapsed, Action onComplete = null)
		{
			SetFrame(frameType);
			// Horizontal scale starts at zero and tweens to one with an overshooting
			// ease-out-back.
			frame.rectTransform.localScale = new Vector3(0, 1, 1);
			LeanTween.scaleX(frame.gameObject, 1, 0.3f).setEaseOutBack().setOnComplete(() =>
			{
				SetText(frameType, text, elapsed, onComplete);
			});
		}

		/// <summary>
		/// 過去のデータにFadeを重ねつつ、フレームが出現して、テキストを表示する
		/// </summary>
		public void Next(int frameType, string text, float elapsed, Action onComplete = null)
		{
			SetFrame(frameType);
			var fadeInSeconds = Singleton<Locator>.Instance.General.BattleSkitSetting.FadeInSeconds;
			var canvasGroup = GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0;
			LeanTween.alphaCanvas(canvasGroup, 1, fadeInSeconds).setEaseOutExpo().setOnComplete(() =>
			{
				SetText(frameType, text, elapsed, onComplete);
			});
		}

		private void SetFrame(int frameType)
		{
			frame.ChangeSprite(frameType);
			// フレームの種類に合わせて位置を修正
			// フレームはユーザーバルーン以外が真ん中にくるように調整しているが、ユーザーだけはずらす
			frame.rectTransform.anchoredPosition = new Vector2(frameType == 0 ? 0 : -40, frame.rectTransform.anchoredPosition.y);
		}

		private void SetText(int frameType, string text, float elapsed, Action onComplete)
		{
			this.onComplete = onComplete ?? (() => { });
			completedText = text;	// 最終的なテキストを保持（テキスト送りが省略された際に使用）

			var secondsPerCharacter = Singleton<Locator>.Instance.General.BattleSkitSetting.SecondsPerCharacter;
			var label = frame.rectTransform.Find("Label").GetComponent<SyncText>();
			// Frame type 2 uses white text, all others black.
			label.color = frameType == 2 ? Color.white : Color.black;

			// テキスト送りの開始位置を計算
			var index = elapsed == 0 ? 0 : (int)(elapsed / secondsPerCharacter);		// 指定された時間に合わせて文字送りの開始位置を計算

			// テキストがすでにすべて送られている場合は完了扱いにして処理を終了する
			if (index >= text.Length)
			{
				label.text = text;
				if (!IsCompleted)
				{
					IsCompleted = true;
					this.onComplete();
				}
				return;
			}

			// The first tick comes one interval after subscribing; TakeWhile stops the ticks once
			// index reaches the end.
			disposable = Observable.Interval(TimeSpan.FromSeconds(secondsPerCharacter))
				.TakeWhile(_ => index < text.Length)
				.Subscribe(_ =>
				{
					// Example for "<b><i>x": from 0 the call skips to '>' at 2, recurses at 3 and
					// skips to 5, then returns 6. The increment below then makes index 7, and the
					// whole string is shown.
					index = SkipIndexDuringTag(text, index);
					// Caps index at the text length so Substring never runs past the end.
					index = Math.Min(index + 1, text.Length);
					label.text = text.Substring(0, index);

					// テキスト送りが完了したら、完了の通知を行う
					if (index == text.Length && !IsCompleted)
					{
						IsCompleted = true;
						this.onComplete();
					}
				}, e =>
				{
					// Substringでindexが狂った場合を考慮して無条件にテキストを完成状態にする
					label.text = text;
					if (!IsCompleted)
					{
						IsCompleted = true;
						this.onComplete();
					}
				}).AddTo(gameObject);
		}

		/// <summary>
		/// タグ中だった場合にタグ完了位置まで飛ばす（タグが入れ子の場合に対応）
		/// </summary>
		private static int SkipIndexDuringTag(string text, int index)
		{
			// タグ中だったら読み飛ばし
			if (text[index] == '<')
			{
				while (index < text.Length && text[index] != '>')
				{
					index++;
				}

				// タグの終了地点に到達した場合は、処理が重くならないように確認して再帰呼び出しする
				if (index + 1 < text.Length)
				{
					if (text[index + 1] == '<')
					{
						return SkipIndexDuringTag(text, index + 1);
					}

					// 入れ子ではなかった場合はそのまま終了
					return index + 1;
				}
			}

			// If a tag closes or runs to the end of the text, the index of '>' (or the length) is
			// returned, and the caller's capped increment finishes the text.
			return index;
		}

		/// <summary>
		/// 退場する
		/// </summary>
		public void Leave()
		{
			// The first call shifts the balloon by (30, 20) over 0.2 s; the second reaches
			// IsDelete and destroys it.
			leaveCount++;

			if (IsDelete)
			{
				ForceLeave();
				return;
			}

			LeanTween.move(frame.rectTransform, frame.rectTransform.anchoredPosition + new Vector2(30, 20), 0.2f);
		}

		public void ForceLeave()
		{
			// Forcing the count to two makes IsDelete true at once, so BattleSkit drops this
			// balloon from its list.
			leaveCount = 2;

			if (disposable != null)
			{
				disposable.Dispose();

				// The completion callback is only fired here if the reveal had started; before
				// SetText runs there is no callback to fire.
				if (!IsCompleted)
				{
					IsCompleted = true;
					onComplete();
				}
			}

			LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, 0.15f).setEaseInExpo().setOnComplete(() =>
			{
				Destroy(gameObject);
			});
		}

		/// <summary>
		/// テキスト送りを省略する
		/// </summary>
		public void ForceDisplayText()
		{
			// Does nothing before the reveal starts or after an earlier call, because disposable
			// is cleared at the end.
			if (disposable == null) return;
			disposable.Dispose();

			var label = frame.rectTransform.Find("Label").GetComponent<SyncText>();
			label.text = completedText;

			if (!IsCompleted)
			{
				IsCompleted = true;
				onComplete();
			}

			disposable = null;
		}
	}
}
