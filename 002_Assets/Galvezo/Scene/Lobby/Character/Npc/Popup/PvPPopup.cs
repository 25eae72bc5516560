/*
 * PvP popup that is active only while rendering is enabled and a season is open; each of the two
 * setters recomputes that.
 */
using UnityEngine;
using Galvezo.UI;

namespace Galvezo.Scene.Lobby.Character.Npc.Popup
{
    public class PvPPopup : NpcPopup
	{
        [SerializeField]
        private GameObject openedPvPTextsRoot = null;

        [SerializeField]
        private GameObject closedPvPTextsReot = null;

		private bool enabledForRendering = false;

		private bool inSeason = false;

		public bool InSeason
		{
			get { return this.inSeason; }
			set
			{
				this.inSeason = value;
				UpdateActiveState();
			}
		}

        private void Awake()
        {
        }

		/// <summary>
		/// Swaps the opened and closed text groups and picks sprite 1 for an open season, sprite 0
		/// otherwise. It does not change InSeason.
		/// </summary>
		public void SetSeasonState(bool f)
		{
			openedPvPTextsRoot.gameObject.SetActive(f);
            closedPvPTextsReot.gameObject.SetActive(!f);
            GetComponent<MultiSpriteImage>().ChangeSprite(f ? 1 : 0);
		}

		public override void SetEnabledForRendering(bool enabled)
		{
			this.enabledForRendering = enabled;
			UpdateActiveState();
		}

		private void UpdateActiveState()
		{
			gameObject.SetActive(this.enabledForRendering && this.inSeason);
		}
	}
}
