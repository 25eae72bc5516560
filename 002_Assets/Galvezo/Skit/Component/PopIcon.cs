/*
 * Parses an icon command from six or seven script parameters: animation name, icon number,
 * reference number, X and Y offset, layer, and an optional left-right invert flag. Validate checks
 * them in that order and logs the first failure. The constructor reads slots 0 to 5 without
 * checking, so it should only receive lists that Validate accepted.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Skit.Component {
    public class PopIcon : AbstractCommand {
        public string AnimationName { get; private set; }
        public int Number { get; private set; }
        public int Reference { get; private set; }
        public Vector2 Offset { get; private set; }
        public int Layer { get; private set; }
        public bool Invert { get; private set; }

        public PopIcon(List<string> parameters) {
            AnimationName = parameters[0];

            int number;
            if (int.TryParse(parameters[1], out number)) {
                Number = number;
            }

            int reference;
            if (int.TryParse(parameters[2], out reference)) {
                Reference = reference;
            }

            float x, y;
            // Offset is set only when both coordinates parse; otherwise it stays Vector2.zero. For
            // example, "smile", "1", "0", "-0.5", "2", "3" yields Number 1, Reference 0, Offset
            // (-0.5, 2), Layer 3 and Invert false.
            if (float.TryParse(parameters[3], out x) && float.TryParse(parameters[4], out y)) {
                Offset = new Vector2(x, y);
            }

            int layer;
            if (int.TryParse(parameters[5], out layer)) {
                Layer = layer;
            }

            var flag = false;
            // The count check guards the optional seventh slot. When that slot is missing, or
            // holds anything other than "true" or "false", Invert stays false.
            if (parameters.Count > 6 && bool.TryParse(parameters[6], out flag)) {
                Invert = flag;
            }
        }

        public static bool Validate(List<string> parameters) {
            // Exactly 6 or 7 entries are accepted; the constructor relies on at least 6.
            if (parameters.Count < 6 || 7 < parameters.Count) {
                Debug.LogErrorFormat("パラメータの数が一致しないよ！ expected: 6 or 7, actual: {0}", parameters.Count);
                return false;
            }
            // Only a null or empty animation name is rejected; the name is not checked against
            // anything else.
            if (string.IsNullOrEmpty(parameters[0])) {
                Debug.LogErrorFormat("アニメーション名の指定がおかしいよ！(パラメータ1: {0})", parameters[0]);
                return false;
            }

            int number;
            if (!int.TryParse(parameters[1], out number)) {
                Debug.LogErrorFormat("整数しか番号付けできないよ！(パラメータ2: {0})", parameters[1]);
                return false;
            }

            int reference;
            if (!int.TryParse(parameters[2], out reference)) {
                Debug.LogErrorFormat("参照番号の指定がおかしいよ！(パラメータ3: {0})", parameters[2]);
                return false;
            }

            float x;
            if (!float.TryParse(parameters[3], out x)) {
                Debug.LogErrorFormat("X座標の指定がおかしいよ！(パラメータ4: {0})", parameters[3]);
                return false;
            }
            float y;
            if (!float.TryParse(parameters[4], out y)) {
                Debug.LogErrorFormat("Y座標の指定がおかしいよ！(パラメータ5: {0})", parameters[4]);
                return false;
            }

            int layer;
            if (!int.TryParse(parameters[5], out layer)) {
                Debug.LogErrorFormat("レイヤーの指定がおかしいよ！(パラメータ6: {0})", parameters[5]);
                return false;
            }

            var flag = false;
            // Unlike the constructor, which ignores a bad flag, validation fails when the seventh
            // slot is present but cannot be parsed.
            if (parameters.Count > 6 && !bool.TryParse(parameters[6], out flag)) {
                Debug.LogErrorFormat("左右反転フラグがおかしいよ！(パラメータ7: {0})", parameters[6]);
                return false;
            }
            return true;
        }
    }
}
