/*
 * Holds WaitTime, a command that passes a single parsed float to the base constructor.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galvezo.Skit.Component {
    public class WaitTime : AbstractCommand {
        /// <summary>
        /// Reading parameters[0] throws on an empty list, and float.Parse throws on bad text, so
        /// run Validate first.
        /// </summary>
        public WaitTime(List<string> parameters) : base(float.Parse(parameters[0])){
        }

        public static bool Validate(List<string> parameters) {
            if (parameters.Count != 1) {
                Debug.LogErrorFormat("パラメータの数が一致しないよ！ expected: 1, actual: {0}", parameters.Count);
                return false;
            }
            float waitTime;
            if (!float.TryParse(parameters[0], out waitTime)) {
                Debug.LogErrorFormat("待機時間の指定がおかしいよ！(パラメータ1: {0})", parameters[0]);
                return false;
            }
            return true;
        }
    }
}
