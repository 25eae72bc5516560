/*
 * A voice command with PlaySound's single name parameter and validation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Skit.Component {
    public class PlayVoice : PlaySound {
        public PlayVoice(List<string> parameters) : base(parameters) {
        }
    }
}
