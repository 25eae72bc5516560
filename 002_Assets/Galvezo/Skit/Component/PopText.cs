/*
 * Reveals dialogue text one character at a time through a reactive string, and shows each
 * angle-bracket tag whole, together with the character after it. The constructor unescapes the
 * text and reads the talker and an optional balloon type. Execute starts a timer that grows Text
 * and raises OnFinishCharacterFeed at the end. It keeps the subscription so that Cancel or Dispose
 * can stop it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UniRx;
using UnityEngine;

namespace Galvezo.Skit.Component {
    public class PopText : AbstractCommand, IDisposable {
        /// <summary>
        /// Seconds between ticks, which is about 50 characters a second after the initial
        /// 0.2-second delay.
        /// </summary>
        public static readonly float defaultInterval = 0.02f;

        //吹き出しの種類
        public enum BalloonType {
            Standard,  //　通常
            Emphasis,  //  強調
            Prompter   //　テロップ
        }

        public Action OnFinishCharacterFeed;
        public StringReactiveProperty Text { get; private set; }
        public string Talker { get; private set; }
        public BalloonType Balloon { get; private set; }
        private string fullText;
        private IDisposable disposable;

        public PopText(List<string> parameters) {
            Talker = parameters[0];
            // Regex.Unescape turns escape sequences in the script, such as \n, into real
            // characters.
            fullText = Regex.Unescape(parameters[1]);
            // テキストの削り出し
            Text = new StringReactiveProperty(string.Empty);
            var balloonType = 0;
            if (parameters.Count > 2 && !string.IsNullOrEmpty(parameters[2])) {
                int.TryParse(parameters[2], out balloonType);
            }
            Balloon = (BalloonType)balloonType;
        }

        public static bool Validate(List<string> parameters) {
            if (parameters.Count != 3 && parameters.Count != 2) {
                Debug.LogErrorFormat("パラメータの数が一致しないよ expected: Max3, actual: {0}", parameters.Count);
                return false;
            }
            if (parameters.Count == 3) {
                var balloonType = 0;
                if (int.TryParse(parameters[2], out balloonType) && balloonType >= 0 && balloonType < 3) {
                    return true;
                } else {
                    Debug.LogErrorFormat("吹き出しタイプは0~2で指定してね！(パラメータ3: {0})", parameters[2]);
                    return false;
                }
            }
            return true;
        }

        public override void Execute() {
            base.Execute();
            var index = 0;
            // Each tick skips any tag at the current position, then advances one character. For
            // "<b>Hi</b>" the ticks show "<b>H", then "<b>Hi", then the whole string, and the
            // third tick raises the callback. With empty text, TakeWhile ends the sequence on the
            // first tick and the callback is never raised.
            disposable = Observable.Timer(TimeSpan.FromSeconds(0.2f))
                .ContinueWith(_ => Observable.Interval(TimeSpan.FromSeconds(defaultInterval)))
                .TakeWhile(_ => index < fullText.Length)
                .Subscribe(_ => {
                    index = SkipIndexDuringTag(fullText, index);
                    index = Math.Min(index + 1, fullText.Length);
                    Text.Value = fullText.Substring(0, index);
                    if (index == fullText.Length) {
                        if (OnFinishCharacterFeed != null) OnFinishCharacterFeed();
                    }
                }, _ => {
                    Text.Value = fullText;
                });
        }

        /// <summary>
        /// Returns the position just after a run of adjacent tags, recursing while another '&lt;'
        /// follows. If the tag ends the string, it returns the position of that tag's closing
        /// '&gt;', so the caller's +1 reaches the end of the string.
        /// </summary>
        private static int SkipIndexDuringTag(string text, int index) {
            if (text[index] == '<') {
                while (index < text.Length && text[index] != '>') index++;
                if (index + 1 < text.Length) {
                    return text[index+1] == '<' ? SkipIndexDuringTag(text, index + 1) : index + 1;
                }
            }
            return index;
        }

        /// <summary>
        /// 文字送りを中断する
        /// </summary>
        public override void Cancel() {
            //　文字列を全て表示
            Text.Value = fullText;
            // Stops the timer so it no longer overwrites Text with a shorter string.
            Dispose();
            base.Cancel();
        }

        /// <summary>
        /// 文字送りを終了(破棄)する
        /// </summary>
        public void Dispose() {
            if (disposable != null) disposable.Dispose();
        }
    }
}
