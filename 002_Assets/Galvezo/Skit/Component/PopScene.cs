/*
 * Parses a scene command from three script parameters: an image file name, a number and a fade
 * duration. Validate must pass first, since the constructor reads all three slots without checking
 * the count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Skit.Component {
    public class PopScene : AbstractCommand {
        public string Name { get; private set; }
        public int Number { get; private set; }
        public float Duration { get; private set; }

        public PopScene(List<string> parameters) {
            Name = parameters[0];

            int number;
            // If parsing fails, Number and Duration keep their default of 0. For "title", "1",
            // "0.5" they become 1 and 0.5.
            if (int.TryParse(parameters[1], out number)) {
                Number = number;
            }

            float duration;
            if (float.TryParse(parameters[2], out duration)) {
                Duration = duration;
            }
        }

        public static bool Validate(List<string> parameters) {
            if (parameters.Count != 3) {
                Debug.LogErrorFormat("パラメータの数が一致しないよ！ expected: 3, actual: {0}", parameters.Count);
                return false;
            }

            // A null or empty file name is rejected before the numeric fields are examined.
            if (string.IsNullOrEmpty(parameters[0])) {
                Debug.LogErrorFormat("画像のファイル名は必ず指定してね！(パラメータ1)");
                return false;
            }

            int number;
            if (!int.TryParse(parameters[1], out number)) {
                Debug.LogErrorFormat("整数しか番号付けできないよ！(パラメータ2: {0})", parameters[1]);
                return false;
            }

            float fadeTime;
            if (!float.TryParse(parameters[2], out fadeTime)) {
                Debug.LogErrorFormat("フェード時間の指定がおかしいよ！(パラメータ3: {0})", parameters[2]);
                return false;
            }
            return true;
        }
    }
}
