/*
 * Jump takes Shake's parameters and validation unchanged; SkipStop is a parameterless command.
 */
using System.Collections.Generic;
using UnityEngine;
 
namespace Galvezo.Skit.Component {
    public class Jump : Shake { 
        public Jump(List<string> parameters) : base(parameters) {
        }
    }

    public class SkipStop : AbstractCommand {
        public SkipStop() {
        }
    }
}
