/*
 * Creates invitation signboard views, sets them up with their information and click callback, and
 * destroys each view when its information is disposed.
 */
using System;
using UnityEngine;

using Galvezo.Models;
using Galvezo.Scene.Lobby.Character;
using Galvezo.Utility;
using SolteRex.Lobby;

namespace Galvezo.Scene.Lobby.Signboard
{
	public class SignboardGenerator
	{
		private LobbyWorldSpaceUIGenerator uiGenerator;

		public SignboardGenerator(LobbyWorldSpaceUIGenerator uiGenerator)
		{
			this.uiGenerator = uiGenerator;
		}

		//看板
		public InvitationSignboard GenerateInvitation(Player player, InvitationSignboardInformation information, Action<SolteRex.QuestID, int?, InvitationSignboard> onClick)
		{
			var signboard = uiGenerator.GenerateInvitationSignboard(player);

			signboard.Setup(information, onClick);

			information.OnDispose += () => {
				// Unity's null comparison is true for destroyed objects, so an already destroyed
				// view is skipped.
				if (signboard != null && signboard.gameObject != null)
				{
					UnityEngine.Object.Destroy(signboard.gameObject);
				}
			};

			return signboard;
		}
	}
}
