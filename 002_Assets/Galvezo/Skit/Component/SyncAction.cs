/*
 * A parameterless command whose IsDelimiter override always returns true.
 */
using UnityEngine;

namespace Galvezo.Skit.Component {
    public class SyncAction : AbstractCommand {
        public SyncAction() {
        }
        public override bool IsDelimiter() {
            return true;
        }
    }
}
