/*
 * Identity for a state; StateToken doesn't override equality, so dictionary keys match by
 * instance.
 */
using System;

namespace Galvezo.Tutorial.FSM {
	public class StateToken {
		public Guid Guid { get; private set; }

		public StateToken() {
			Guid = Guid.NewGuid();
		}
	}
}
