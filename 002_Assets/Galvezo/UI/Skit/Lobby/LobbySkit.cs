/*
 * A short lobby conversation is played by loading a registered skit's frames and advancing through
 * them one tap at a time, through a closure stored in onNext.
 */
using UnityEngine;
using UnityEngine.UI;
using SolteRex;
using Galvezo.Utility;
using UniRx;
using System;
using System.Linq;

namespace Galvezo.UI.Skit.Lobby
{
    /// <summary>
    /// Lobbyのシーン用の簡易的な会話イベントを管理するクラス
    /// </summary>
    public class LobbySkit : Battle.BattleSkit
    {
        [SerializeField] Button tapField;

        int currentFrameIndex;
        // 出現アニメーションなど、オンメモリにフレーム情報を保存したくない時はこっち
        Action onNext;

        public Button TapFiled => tapField;

        public override void OnOpen()
        {
            base.OnOpen();

            // Taps go through OnNext, which does nothing until Play has built the closure.
            tapField.onClick.AddListener(() => OnNext());
        }

        public override void OnClose()
        {
            Dispose();
            base.OnClose();
        }

        /// <summary>
        /// 再生
        /// </summary>
        public void Play(BattleSkitId id, Action onFinish)
        {
            Singleton<Locator>.Instance.SettingLoader.RegisterBattleSkit(id)
                .StartLoadAsync()
                .Subscribe(_ =>
                {
                    // The index is reset here, so calling Play again restarts from the first
                    // frame.
                    currentFrameIndex = 0;
                    var frames = Singleton<Locator>.Instance.BattleSkit.GetFrames(id);

                    // With no frames, the window closes and onFinish runs straight away.
                    if (!frames.Any())
                    {
                        CloseWindow();
                        onFinish?.Invoke();
                        return;
                    }

                    // Frames are advanced by index. With 3 frames, taps play frames 0, 1 and 2,
                    // and only the last one receives onFinish. The fourth tap forces out any
                    // remaining text and moves the index to 4, after which taps are ignored.
                    onNext = () =>
                    {
                        // 残ったテキストを全て表示させる
                        if (currentFrameIndex == frames.Length)
                        {
                            ForceDisplayText();
                            currentFrameIndex++;
                        }
                        // テキストが全て出し終わった状態でOnCompleteが来たら抜ける
                        else if (currentFrameIndex > frames.Length) return;
                        else
                        {
                            // PlayNextの返り値で次のフレームに進むかどうか判定する
                            if (PlayNext(
                                frames[currentFrameIndex],
                                currentFrameIndex >= frames.Length - 1 ? onFinish : null
                            )) currentFrameIndex++;
                        }
                    };

                    // The first frame plays without waiting for a tap.
                    OnNext();
                }).AddTo(gameObject);

        }

        /// <summary>
        /// 次へボタン
        /// </summary>
        public void OnNext() => onNext?.Invoke();

        /// <summary>
        /// 表示物だけ非表示にする
        /// バトルのように演出を残さず監視を止める事ができるので
        /// 継続的な演出を止める時はこっちの方がよい
        /// </summary>
        public void LeaveDisplay() => ForceLeave();

        /// <summary>
        /// スキットの終了時に監視を止めて表示物も非表示にする
        /// </summary>
        public void OnComplete()
        {
            ForceLeave();
            // The window closes half a second after the display is cleared, and AddTo(gameObject)
            // drops the timer if this object is destroyed first.
            Observable.Timer(TimeSpan.FromSeconds(0.5f))
                .Subscribe(_ => CloseWindow())
                .AddTo(gameObject);
        }
    }
}
