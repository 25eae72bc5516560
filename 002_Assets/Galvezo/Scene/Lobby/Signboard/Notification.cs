/*
 * A signboard variant whose background sprite index is the Type value (New 0, Recommend 1) and
 * whose new icon shows only when isNew is true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Galvezo.Character;
using Galvezo.Scene.Lobby.Character;
using Galvezo.Utility;
using Galvezo.UI;
using SolteRex;

namespace Galvezo.Scene.Lobby.Signboard
{
	using Asset;

	public class Notification : Signboard
	{
		public enum Type
		{
			New,
			Recommend,
		}

		[SerializeField]
		MultiSpriteImage		backgroundImage;

		[SerializeField]
		Image					banner;

		[SerializeField]
		Image					newIcon;

		public void Setup(Type type, bool isNew)
		{
			backgroundImage.ChangeSprite((int)type);
			newIcon.enabled = isNew;
		}
	}
}
