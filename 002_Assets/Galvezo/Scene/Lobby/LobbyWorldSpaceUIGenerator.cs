/*
 * Creates the lobby's world-space UI for characters from prefabs assigned in the inspector, each
 * paired with a parent root: player name labels, invitation signboards, NPC quest popups and
 * questing icons, plus distant emoji stamps through a separate controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Galvezo.Chat;
using Galvezo.Scene.Lobby.Character;
using Galvezo.Scene.Lobby.Character.Npc;
using Galvezo.Scene.Lobby.Character.Npc.Popup;
using Galvezo.Scene.Lobby.Signboard;
using Galvezo.Models;
using Galvezo.Models.Player;
using Galvezo.Utility;
using SolteRex;

namespace Galvezo.Scene.Lobby
{
	public class LobbyWorldSpaceUIGenerator : WorldSpaceUI
	{
		[SerializeField, Space]
		Character.PlayerInformation playerInformationPrefab;

		[SerializeField]
		Transform playerInformationRoot;

		[SerializeField, Space]
		InvitationSignboard invitationSignboardPrefab;

		[SerializeField]
		Transform signboardRoot;

		[SerializeField, Space]
		QuestPopup npcQuestPopupPrefab;

		[SerializeField]
		Transform npcPopupRoot;

		[SerializeField, Space]
		Image questingIconPrefab;

		[SerializeField]
		Transform questingIconRoot;

		[SerializeField, Space]
		DistantEmojiStampController distantStampController;

		public Transform SignboardRoot { get { return signboardRoot; } }

		#region UI

		public void GeneratePlayerInformation(Character.Player player)
		{
			var information = Generate(playerInformationPrefab, playerInformationRoot, player, Vector2.zero);
			// For the local player the label follows the name property, and the subscription ends
			// with the label's GameObject; other players get a one-time copy of their name.
			if (player.IsMySelf)
			{ // 遅延してきたプレイヤーデータの反映を防ぐ
				Galvezo.Models.Player.Player.Instance.PlayerName.Subscribe(name => information.PlayerName.Value = name)
							.AddTo(information.gameObject);
			}
			else
			{
				information.PlayerName.Value = player.PersonalInformation.PlayerName;
			}
		}

		public void GenerateDistantPlayerStamp(Character.Player player, SolteRex.PlayerID playerID, SolteRex.IconID iconID)
		{
			// The stamp is keyed by player ID, follows the player's transform, and shows the
			// cached player stamp icon.
			var distantStamp = distantStampController.Register(playerID, player.Controller.transform);
			distantStamp.DisplayEmojiStamp(Asset.IconLoader.FindCacheIcon(IconType.PlayerStamp, iconID));
			distantStamp.DisplayPlayerName(player.ToString());
			distantStamp.ChangeTargetPosition(player.Controller.transform.position);
		}

		public InvitationSignboard GenerateInvitationSignboard(Character.Player player)
		{
			return Generate(invitationSignboardPrefab, signboardRoot, player, Vector2.zero);
		}

		public GameObject GenerateNpcPopup(Npc npc, LobbyNpcCategory category)
		{
			// None returns null before any popup is created.
			if (category == LobbyNpcCategory.None)
			{
				return null;
			}

			GameObject popup = null;
			switch (category)
			{
				case LobbyNpcCategory.Quest:
					// Quest popups pass a (0, 15) offset to Generate.
					popup = Generate(npcQuestPopupPrefab, npcPopupRoot, npc, new Vector2(0f, 15f)).gameObject;
					break;
				case LobbyNpcCategory.None:
				default:
					break;
			}
			// worldPositionStays false keeps the popup's local transform values relative to
			// npcPopupRoot.
			popup.transform.SetParent(npcPopupRoot.transform, false);
			return popup;
		}

		public Image GenerateQuestingIcon(Character.Player player)
		{
			// Uses the waist variant of the inherited generator rather than Generate.
			return GenerateWaist(questingIconPrefab, questingIconRoot, player, Vector2.zero);
		}
		#endregion
	}
}
