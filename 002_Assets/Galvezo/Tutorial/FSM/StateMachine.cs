/*
 * Finite state machine keyed by token: each registered state receives its TransitionTo, and every
 * switch exits the current state before entering the new one. It implements IState itself, so one
 * machine can be registered as a state of another.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Tutorial.FSM {

	public class StateMachine : IState {
		public StateToken Token { get; protected set; }

		public StateToken InitialStateToken { get; protected set; }

		public IState CurrentState { get; protected set; }

		public Dictionary<StateToken, IState> States { get; protected set; }

		public bool IsInitialized { get; private set; }

		public bool Running { get; set; }

		public StateMachine(StateToken token, bool running = true)
		{
			States = new Dictionary<StateToken, IState>();
			Token = token;
			IsInitialized = true;
			Running = running;
		}

		public void TransitionTo(StateToken token, object obj) {

			// An unregistered token only logs an error and leaves the current state active.
			if (!States.ContainsKey(token))
			{
				Debug.LogError("Try to transition to no registering state.");
				return;
			}

			if (CurrentState != null)
			{
				CurrentState.OnExit();
			}
			CurrentState = States[token];
			CurrentState.OnEnter(obj);
		}

		public void RegisterState(IState State) {

			if (State == null)
			{
				Debug.LogError("Try to register null state.");
				return;
			}

			State.OnInitialized(this.TransitionTo);

			// Dictionary.Add throws when the token is already registered.
			States.Add(State.Token, State);
		}

		public void InitialState(StateToken token, object obj) {
			InitialStateToken = token;
			TransitionTo(token, obj);
		}

		public virtual void OnInitialized(Action<StateToken, object> transitionTo) {
			this.transitionTo = transitionTo;
		}

		public virtual void OnEnter(object obj) {}
		public virtual void OnExit() {}
		/// <summary>
		/// While Running, CurrentState must already be set by InitialState or TransitionTo.
		/// </summary>
		public virtual void OnUpdate() 
		{
			if (Running)
			{
				CurrentState.OnUpdate();
			}
		}

		protected Action<StateToken, object> transitionTo;
	}
}
