/*
 * Base lobby signboard holding a button; rendering is toggled by activating or deactivating its
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

using Galvezo.UI;

namespace Galvezo.Scene.Lobby.Signboard
{
	public class Signboard : MonoBehaviour, IOverheadComponent
	{
		[SerializeField]
		protected Galvezo.UI.Button button;

		public virtual void SetEnabledForRendering(bool enabled)
		{
			gameObject.SetActive(enabled);
		}
	}
}
