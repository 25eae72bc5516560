/*
 * Builds a move command from four script parameters: a target number, an X and Y displacement, and
 * a duration. Validate checks the count and the format of each value, and logs the first problem
 * it finds. The constructor indexes all four slots, so a shorter list throws; callers should run
 * Validate first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galvezo.Skit.Component {
    public class Move : AbstractCommand {
        public int Number { get; private set; }
        public Vector2 Displacement { get; private set; }
        public float Duration { get; private set; }

        public Move(List<string> parameters) {
            int number;
            if (int.TryParse(parameters[0], out number)) {
                Number = number;
            }

            float x, y;
            // Displacement is set only when both X and Y parse; otherwise it stays Vector2.zero.
            // For example, "2", "1.5", "-3", "0.5" gives Number 2, Displacement (1.5, -3) and
            // Duration 0.5.
            if (float.TryParse(parameters[1], out x) && float.TryParse(parameters[2], out y)) {
                Displacement = new Vector2(x, y);
            }

            float duration;
            if (float.TryParse(parameters[3], out duration)) {
                Duration = duration;
            }
        }

        /// <summary>
        /// Parses with the current culture, as the constructor does, so any value accepted here is
        /// read back the same way.
        /// </summary>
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

            float num;
            if (!float.TryParse(parameters[1], out num)) {
                Debug.LogErrorFormat("X座標の指定がおかしいよ！(パラメータ2: {0})", parameters[1]);
                return false;
            }
            if (!float.TryParse(parameters[2], out num)) {
                Debug.LogErrorFormat("Y座標の指定がおかしいよ！(パラメータ3: {0})", parameters[2]);
                return false;
            }

            float fadeTime;
            if (!float.TryParse(parameters[3], out fadeTime)) {
                Debug.LogErrorFormat("フェード時間の指定がおかしいよ！(パラメータ4: {0})", parameters[3]);
                return false;
            }
            return true;
        }
    }
}
