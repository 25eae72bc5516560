/*
 * A sound-effect command with PlaySound's single name parameter and validation.
 */
using System.Collections.Generic;
using UnityEngine;
 namespace Galvezo.Skit.Component {
    public class PlaySe : PlaySound {
        public PlaySe(List<string> parameters) : base(parameters) {
        }
    }
}
