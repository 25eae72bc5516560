/*
 * Banner that fades its background and message images in or out and shows a sprite chosen by
 * message type from a serialized list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Tutorial.UI.Telop {
	public class TutorialTelop : MonoBehaviour {
		[SerializeField]
		private Image background;

		[SerializeField]
		private Image message;

		[SerializeField]
		private List<TelopMessage> messages;

		public bool InUse { get; private set; }

		/// <summary>
		/// Toggles the components only; the alpha set by Use is left alone.
		/// </summary>
		public void Enable(bool flag) {
			background.enabled = flag;
			message.enabled = flag;
		}

		public void Use(bool flag, bool immediately = false) {
			InUse = flag;
			CancelTween();
			// Without immediately, alpha snaps to the start value and tweens to the end value over
			// half a second; colors are reset to white, which replaces any tint.
			var from = flag ? 0 : 1;
			var to = flag ? 1 : 0;

			if (immediately) {
				background.color = new Color(1.0f, 1.0f, 1.0f, to);
				message.color = new Color(1.0f, 1.0f, 1.0f, to);
			}
			else {
				background.color = new Color(1.0f, 1.0f, 1.0f, from);
				message.color = new Color(1.0f, 1.0f, 1.0f, from);
				LeanTween.alpha(background.rectTransform, to, 0.5f).setEase(LeanTweenType.easeInOutQuad);
				LeanTween.alpha(message.rectTransform, to, 0.5f).setEase(LeanTweenType.easeInOutQuad);
			}
		}

		public void SetMessageType(TelopMessageType type) {
			message.sprite = MessageSprite(type);
			// Expects messages to hold an entry for the type; the rect is sized to the pixel size
			// of the sprite's texture.
			message.rectTransform.sizeDelta = new Vector2(message.sprite.texture.width, message.sprite.texture.height);
		}

		private Sprite MessageSprite(TelopMessageType type) {
			return messages.Find(x => x.type == type).messageSprite;
		}

		private void CancelTween() {
			LeanTween.cancel(background.gameObject);
			LeanTween.cancel(message.gameObject);
		}

		private void OnDestroy() {
			CancelTween();
		}
	}
}
