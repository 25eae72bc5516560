/*
 * Parses an image reference number and a fade duration from exactly two script parameters.
 * Validate logs and rejects a wrong count or an unparseable value; the constructor assumes both
 * are present.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Skit.Component
{
    public class OutImage : AbstractCommand
    {
        public int Number { get; private set; }
        public float Duration { get; private set; }

        public OutImage(List<string> parameters)
        {
            int number;
            // The TryParse result is ignored: a value that fails to parse leaves the out variable
            // at 0, so Number and Duration become 0.
            int.TryParse(parameters[0], out number);
            Number = number;

            float duration;
            float.TryParse(parameters[1], out duration);
            Duration = duration;
        }

        public static bool Validate(List<string> parameters)
        {
            if (parameters.Count != 2)
            {
                Debug.LogErrorFormat("パラメータの数が一致しないよ！ expected: 2, actual: {0}", parameters.Count);
                return false;
            }

            int referenceNumber;
            if (!int.TryParse(parameters[0], out referenceNumber))
            {
                Debug.LogErrorFormat("参照番号の指定がおかしいよ！(パラメータ1: {0})", parameters[0]);
                return false;
            }

            float fadeTime;
            if (!float.TryParse(parameters[1], out fadeTime))
            {
                Debug.LogErrorFormat("フェード時間の指定がおかしいよ！(パラメータ2: {0})", parameters[1]);
                return false;
            }
            return true;
        }
    }
}
