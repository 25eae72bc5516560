/*
 * Parses a title image command from six or seven script parameters: file name, number, X and Y
 * position, layer number, fade duration and an optional stretch flag. Validate checks each field
 * in turn and logs the first bad one. The constructor assumes at least six entries, so it should
 * only get lists that Validate accepted.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Skit.Component
{
    public class PopTitle : AbstractCommand
    {
        public string Name { get; private set; }
        public int Number { get; private set; }
        public Vector2 Position { get; private set; }
        public int Layer { get; private set; }
        public float Duration { get; private set; }
        public bool Stretch { get; private set; }

        public PopTitle(List<string> parameters)
        {
            // Stored unchecked here; Validate rejects a null or empty name.
            Name = parameters[0];

            int number;
            if (int.TryParse(parameters[1], out number))
            {
                Number = number;
            }

            float x, y;
            // Position changes only when both coordinates parse; otherwise it stays Vector2.zero.
            // For example, "logo", "0", "0", "120", "5", "1.5", "true" gives Position (0, 120),
            // Layer 5, Duration 1.5 and Stretch true.
            if (float.TryParse(parameters[2], out x) && float.TryParse(parameters[3], out y))
            {
                Position = new Vector2(x, y);
            }

            int layer;
            if (int.TryParse(parameters[4], out layer))
            {
                Layer = layer;
            }

            float duration;
            if (float.TryParse(parameters[5], out duration))
            {
                Duration = duration;
            }

            bool stretch;
            // The seventh slot is optional. Without it, or with text other than "true" or "false",
            // Stretch stays false.
            if (parameters.Count > 6 && bool.TryParse(parameters[6], out stretch))
            {
                Stretch = stretch;
            }
        }
        public static bool Validate(List<string> parameters)
        {
            // Six or seven parameters are accepted, matching the optional seventh flag.
            if (parameters.Count != 6 && parameters.Count != 7)
            {
                Debug.LogErrorFormat("パラメータの数が一致しないよ！ expected: 6 or 7, actual: {0}", parameters.Count);
                return false;
            }

            if (string.IsNullOrEmpty(parameters[0]))
            {
                Debug.LogErrorFormat("画像のファイル名は必ず指定してね！(パラメータ1)");
                return false;
            }

            int number;
            if (!int.TryParse(parameters[1], out number))
            {
                Debug.LogErrorFormat("整数しか番号付けできないよ！(パラメータ2: {0})", parameters[1]);
                return false;
            }

            float x;
            if (!float.TryParse(parameters[2], out x))
            {
                Debug.LogErrorFormat("X座標の指定がおかしいよ！(パラメータ3: {0})", parameters[2]);
                return false;
            }
            float y;
            if (!float.TryParse(parameters[3], out y))
            {
                Debug.LogErrorFormat("Y座標の指定がおかしいよ！(パラメータ4: {0})", parameters[3]);
                return false;
            }

            int layer;
            if (!int.TryParse(parameters[4], out layer))
            {
                Debug.LogErrorFormat("レイヤー番号の指定がおかしいよ！(パラメータ5: {0})", parameters[4]);
                return false;
            }

            float fadeTime;
            // The fade duration can be any float the current culture can parse; a negative value
            // is not rejected.
            if (!float.TryParse(parameters[5], out fadeTime))
            {
                Debug.LogErrorFormat("フェード時間の指定がおかしいよ！(パラメータ6: {0})", parameters[5]);
                return false;
            }

            bool stretch;
            if (parameters.Count > 6 && !bool.TryParse(parameters[6], out stretch))
            {
                Debug.LogErrorFormat("全画面表示フラグの指定がおかしいよ！(パラメータ7: {0})", parameters[6]);
            }
            return true;
        }
    }
}
