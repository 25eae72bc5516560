/*
 * Publishes the lobby input manager as a static Instance, assigned before base Awake runs.
 */
using UnityEngine;

namespace Galvezo.Scene.Lobby.Input
{
	public class InputManager : Utility.Input.InputManager
	{
		public static InputManager Instance { get; private set; }

		protected override void Awake()
		{
			Instance = this;
			base.Awake();
		}
	}
}
