/*
 * Parses a shake command from exactly four script parameters: target number, amplitude, repeat
 * count and duration. Jump derives from it and uses the same layout. Validate logs and rejects the
 * first bad value, and it must pass before construction because the constructor reads all four
 * slots without a count check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galvezo.Skit.Component {
    public class Shake : AbstractCommand {
        public int Number { get; private set; }
        public float Amplitude { get; private set; }
        public int Repeat { get; private set; }
        public float Duration { get; private set; }

        public Shake(List<string> parameters) {
            int number;
            // Each field is assigned only when its text parses, so a failure leaves the default of
            // 0. For example, "1", "0.2", "3", "0.5" gives Number 1, Amplitude 0.2, Repeat 3 and
            // Duration 0.5.
            if (int.TryParse(parameters[0], out number)) {
                Number = number;
            }
            float amplitude;
            if (float.TryParse(parameters[1], out amplitude)) {
                Amplitude = amplitude;
            }
            int repeat;
            if (int.TryParse(parameters[2], out repeat)) {
                Repeat = repeat;
            }
            float duration;
            if (float.TryParse(parameters[3], out duration)) {
                Duration = duration;
            }
        }


        public static bool Validate(List<string> parameters) {
            if (parameters.Count != 4) {
                Debug.LogErrorFormat("パラメータの数が一致しないよ！ expected: 4, actual: {0}", parameters.Count);
                return false;
            }
            int number;
            if (!int.TryParse(parameters[0], out number)) {
                Debug.LogErrorFormat("整数しか番号付けできないよ！(パラメータ1: {0})", parameters[0]);
                return false;
            }

            float amplitude;
            if (!float.TryParse(parameters[1], out amplitude)) {
                Debug.LogErrorFormat("振れ幅の指定がおかしいよ！(パラメータ2: {0})", parameters[1]);
                return false;
            }

            int repeat;
            // Repeat must be written as an integer; "3.0" fails here even though its value is a
            // whole number.
            if (!int.TryParse(parameters[2], out repeat)) {
                Debug.LogErrorFormat("繰り返し回数の指定がおかしいよ！(パラメータ3: {0})", parameters[2]);
                return false;
            }

            float duration;
            if (!float.TryParse(parameters[3], out duration)) {
                Debug.LogErrorFormat("フェード時間の指定がおかしいよ！(パラメータ4: {0})", parameters[3]);
                return false;
            }
            return true;
        }
    }
}
