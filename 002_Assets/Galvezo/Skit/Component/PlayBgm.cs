/*
 * Extends PlaySound with an optional second parameter, a flag to keep the music playing; the base
 * constructor takes the sound name from the first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galvezo.Skit.Component {
    public class PlayBgm : PlaySound {
        public bool ToContinuePlaying { get; private set; }

        public PlayBgm(List<string> parameters) : base(parameters) {
            var flag = false;
            // With only one parameter, or a flag that is not "true" or "false" (any case),
            // ToContinuePlaying stays false.
            if (parameters.Count == 2 && bool.TryParse(parameters[1], out flag)) {
                ToContinuePlaying = flag;
            }
        }

        /// <summary>
        /// Hides PlaySound.Validate, which demands exactly one parameter, so this command accepts
        /// one or two.
        /// </summary>
        public new static bool Validate(List<string> parameters) {
            if (!(1 <= parameters.Count && parameters.Count <= 2)) {
                Debug.LogErrorFormat("パラメータの数が一致しないよ expected: 1 or 2, actual: {0}", parameters.Count);
                return false;
            }
            var flag = false;
            if (parameters.Count == 2 && !bool.TryParse(parameters[1], out flag)) {
                Debug.LogErrorFormat("ＢＧＭ継続フラグの指定がおかしいよ！(パラメータ2: {0})", parameters[1]);
                return false;
            }
            return true;
        }
    }
}
