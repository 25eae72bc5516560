/*
 * Holds a movie file name taken as-is from the single script parameter.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Skit.Component {
    public class PlayMovie : AbstractCommand {

        public string FileName{ get; private set; }

        public PlayMovie(List<string> parameters) {
            FileName = parameters[0];
        }

        /// <summary>
        /// Only the count is checked; an empty file name still passes.
        /// </summary>
        public static bool Validate(List<string> parameters) {
            if (parameters.Count != 1) {
                Debug.LogError("パラメータの数が一致しない");
                return false;
            }
            return true;
        }
    }
}
