/*
 * Command carrying four parameters parsed from strings in the constructor: a reference number, an
 * image file name, a fade duration and a layer number. Validate checks the same list, logs a
 * Japanese error and returns false at the first problem. The constructor does no checking, so
 * callers are expected to validate first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Skit.Component
{
    public class ChangeImage : AbstractCommand
    {
        public int Number { get; private set; }
        public string Name { get; private set; }
        public float Duration { get; private set; }
        public int Layer { get; private set; }
        
        public ChangeImage(List<string> parameters)
        {
            int num;
            // A failed parse leaves num at 0, and a list shorter than four throws
            // ArgumentOutOfRangeException here or below.
            int.TryParse(parameters[0], out num);
            Number = num;

            Name = parameters[1];

            float duration;
            float.TryParse(parameters[2], out duration);
            Duration = duration;
            
            int layer;
            int.TryParse(parameters[3], out layer);
            Layer = layer;
        }

        public static bool Validate(List<string> parameters)
        {
            if (parameters.Count != 4)
            {
                Debug.LogErrorFormat("パラメータの数が一致しないよ！ expected: 4, actual: {0}", parameters.Count);
                return false;
            }

            int num;
            if (!int.TryParse(parameters[0], out num))
            {
                Debug.LogErrorFormat("参照番号の指定がおかしいよ！(パラメータ1: {0})", parameters[0]);
                return false;
            }

            if (string.IsNullOrEmpty(parameters[1]))
            {
                Debug.LogErrorFormat("画像のファイル名は必ず指定してね！(パラメータ2)");
                return false;
            }

            float duration;
            // float.TryParse without a culture argument follows the current culture's number
            // format.
            if (!float.TryParse(parameters[2], out duration))
            {
                Debug.LogErrorFormat("フェード時間の指定がおかしいよ！(パラメータ3: {0})", parameters[2]);
                return false;
            }
            
            int layer;
            if (!int.TryParse(parameters[3], out layer))
            {
                Debug.LogErrorFormat("レイヤー番号の指定がおかしいよ！(パラメータ4: {0})", parameters[3]);
                return false;
            }

            return true;
        }
    }
}
