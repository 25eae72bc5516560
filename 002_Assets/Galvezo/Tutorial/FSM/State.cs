/*
 * Abstract tutorial state that holds its token and the transition callback the machine passes in
 * at registration; subclasses call that callback to switch states.
 */
using System;

namespace Galvezo.Tutorial.FSM {
	public abstract class State : IState {
		public State(StateToken token) {
			Token = token;
		}

		public StateToken Token { get; protected set; }

		public virtual void OnInitialized(Action<StateToken, object> transitionTo) {
			this.transitionTo = transitionTo;
		}

		public abstract void OnEnter(object obj);

		public abstract void OnExit();

		public abstract void OnUpdate();

		protected Action<StateToken, object> transitionTo;
	}
}
