/*
 * Choice command with one or two labels: LabelA comes from parameter 0 and LabelB from parameter 1
 * when present. Validate requires one or two parameters and a non-empty first one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Skit.Component
{
    public class PopChoice : AbstractCommand
    {
        public string LabelA { get; private set; }
        public string LabelB { get; private set; }

        public PopChoice(List<string> parameters)
        {
            LabelA = parameters[0];
            // With a single parameter LabelB stays null. An empty list throws on the line above,
            // so validate first.
            if (parameters.Count < 2)
                return;

            LabelB = parameters[1];
        }

        public static bool Validate(List<string> parameters)
        {
            if (parameters.Count < 1 || parameters.Count > 2)
            {
                Debug.LogErrorFormat("パラメータの数が一致しないよ expected: Max2, actual: {0}", parameters.Count);
                return false;
            }

            if (string.IsNullOrEmpty(parameters[0]))
            {
                Debug.LogErrorFormat("選択肢に表示する文章を設定してね！");
                return false;
            }

            return true;
        }
    }
}
