/*
 * Holds a background image file name from one script parameter. Validate rejects a wrong count and
 * a null or empty name, which the constructor does not check.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Skit.Component
{
    public class PopBackground : AbstractCommand
    {
        public string Name { get; private set; }

        public PopBackground(List<string> parameters)
        {
            Name = parameters[0];
        }

        public static bool Validate(List<string> parameters)
        {
            if (parameters.Count != 1)
            {
                Debug.LogErrorFormat("パラメータの数が一致しないよ！ expected: 1, actual: {0}", parameters.Count);
                return false;
            }

            // A name made only of whitespace still passes, since only null and empty are tested.
            if (string.IsNullOrEmpty(parameters[0]))
            {
                Debug.LogErrorFormat("画像のファイル名は必ず指定してね！(パラメータ1)");
                return false;
            }
            return true;
        }
    }
}
