/*
 * Base overhead popup for lobby NPCs; its rendering toggle just activates or deactivates the game
 * object.
 */
using Galvezo.UI;
using UnityEngine;

namespace Galvezo.Scene.Lobby.Character.Npc.Popup
{
    public class NpcPopup : MonoBehaviour, IOverheadComponent
	{
		[SerializeField]
		protected Button button = null;

		public virtual void SetEnabledForRendering(bool enabled)
		{
			gameObject.SetActive(enabled);
		}
	}
}
