/*
 * Shows a tap or move hint sprite over a background; any other message type hides both images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Tutorial.UI.Navigation {

	public class Navigation : MonoBehaviour {

		[SerializeField]
		private Image background;

		[SerializeField]
		private Image image;

		[SerializeField]
		private Sprite tap;

		[SerializeField]
		private Sprite move;

		private bool messageEnabled;

		/// <summary>
		/// Setting it toggles both Image components along with the flag.
		/// </summary>
		public bool MessageEnabled {
			get {
				return messageEnabled;
			}

			set {
				messageEnabled = value;
				image.enabled = value;
				background.enabled = value;
			}
		}

		public void SetImage(NavigtionMessageType type) {
			switch (type) {
				case NavigtionMessageType.Tap: {
					MessageEnabled = true;
					image.sprite = tap;
					break;
				}

				case NavigtionMessageType.Move: {
					MessageEnabled = true;
					image.sprite = move;
					break;
				}

				// The sprite is left as it was, only hidden.
				default: {
					MessageEnabled = false;
					break;
				}
			}
		}
	}
}
