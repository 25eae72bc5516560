/*
 * Builds the player's MovePresenter from the lobby gesture input and resets input when focus or
 * pause changes: regaining focus or resuming clears gesture state, and losing focus or pausing
 * stops current movement.
 */
using UnityEngine;

using Galvezo.Scene.Lobby.Character;

namespace Galvezo.Scene.Lobby.Input
{
	public class InputPresenter : MonoBehaviour
	{
		public MovePresenter Move { get; private set; }

		public void Initilized(Player player)
		{
			var gesture = InputManager.Instance.Gesture;

			Move = new MovePresenter(gesture, player.Controller.Mover, player.DefaultSpeed);
			Move.Enable = true;
		}

		private void OnApplicationFocus(bool focus)
		{
			if (focus)
			{
				InputManager.Instance.ResetGestureState();
				return;
			}

			// Move is null until Initilized runs.
			if (Move == null) return;
			Move.Reset();
		}

		private void OnApplicationPause(bool pause)
		{
			if (pause)
			{
				if (Move == null) return;
				Move.Reset();
				return;
			}

			InputManager.Instance.ResetGestureState();
		}
	}
}
