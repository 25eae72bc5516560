/*
 * Abstract base for sound commands that keeps the first script parameter as the sound name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galvezo.Skit.Component {
    public abstract class PlaySound : AbstractCommand {
        public string Name { get; private set; }

        public PlaySound(List<string> parameters) {
            Name = parameters[0];
        }

        /// <summary>
        /// Requires exactly one parameter; subclasses inherit this unless they hide it, as PlayBgm
        /// does.
        /// </summary>
        public static bool Validate(List<string> parameters) {
            if (parameters.Count != 1) {
                Debug.LogErrorFormat("パラメータの数が一致しないよ expected: Max1, actual: {0}", parameters.Count);
                return false;
            }
            return true;
        }
    }
}
