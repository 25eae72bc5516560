/*
 * A settings dialog for the room that a ChatModel currently points at. Set must run first. It
 * stores the model that every click handler reads, and it shapes the panel by room type and by
 * whether the local player leads the group. The click handlers open child windows or confirmation
 * dialogs whose callbacks send requests through the model. The member list is fetched with
 * Requester, and choosing a member there leads to a profile window or a member-management window.
 */
using Galvezo.Api;
using Galvezo.Models;
using Galvezo.Network.Rpc;
using Galvezo.UI;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Galvezo.Chat
{
	public class ChatRoomSetting : ChatDialogWindowBase
	{
		[SerializeField]
		private Text roomName;

		[SerializeField]
		private MultiSpriteImage icon;

		private ChatModel model;

		/// <summary>
		/// Holds the group member-list window after the first fetch. Later refreshes, including the
		/// one ChatMemberInformation can start through OpenMemberList, reset this same window
		/// instead of adding another. Area lists never use it.
		/// </summary>
		private MemberList memberList;

		public override bool OnBackKey()
		{
			PlayBackKeySe();
			CloseWindow();
			return true;
		}

		public void Set(ChatModel model)
		{
			this.model = model;

			ChatGroupInformation currentInformation = model.CurrentInformation;
			roomName.text = currentInformation.Group.Name;
			// The sprite index follows the room type: Area is 1, Group is 2 and anything else is
			// 0. An Area room shown while ChatController reports InResult also has its member
			// button disabled.
			switch (currentInformation.Type)
			{
			case RoomType.Area:
				icon.ChangeSprite(1);
				if (ChatController.Instance.InResult)
				{
					base.transform.Find("Panel/button_member").GetComponent<global::Galvezo.UI.Button>().interactable = false;
				}
				break;
			case RoomType.Group:
				icon.ChangeSprite(2);
				break;
			default:
				icon.ChangeSprite(0);
				break;
			}

			var leaveButton = base.transform.Find("Panel/button_leave").GetComponent<UnityEngine.UI.Button>();
			var deleteButton = base.transform.Find("Panel/button_delete").GetComponent<UnityEngine.UI.Button>();
			// Area rooms lose the info, add-member, leave and delete buttons entirely. The leader
			// check below still runs on the hidden buttons.
			if (model.CurrentInformation.Type == RoomType.Area)
			{
				base.transform.Find("Panel/button_info").gameObject.SetActive(false);
				base.transform.Find("Panel/button_member_add").gameObject.SetActive(false);
				leaveButton.gameObject.SetActive(false);
				deleteButton.gameObject.SetActive(false);
			}
			// The leader can only delete and other members can only leave. Each disabled button's
			// label gets font setting 1 and each enabled one gets 0.
			if (global::Galvezo.Models.Player.Player.Instance.PlayerID == model.CurrentInformation.Group.LeaderId)
			{
				leaveButton.interactable = false;
				leaveButton.transform.Find("label").GetComponent<MultiFontSyncText>().ChangeFontSetting(1);
				deleteButton.interactable = true;
				deleteButton.transform.Find("label").GetComponent<MultiFontSyncText>().ChangeFontSetting(0);
			}
			else
			{
				leaveButton.interactable = true;
				leaveButton.transform.Find("label").GetComponent<MultiFontSyncText>().ChangeFontSetting(0);
				deleteButton.interactable = false;
				deleteButton.transform.Find("label").GetComponent<MultiFontSyncText>().ChangeFontSetting(1);
			}
		}

		public void OnClickMemberList()
		{
			OpenMemberList();
		}

		public void OnClickMemberAdd()
		{
			Controller.Instance.AddWindow<ChatMemberAddList>(WindowType.ChatMemberAddList, Layer.FrontBack, true).InitializeMemberAdd(model);
		}

		public void OnClickNotification()
		{
			Controller.Instance.AddWindow<ChatNotificationChanger>(WindowType.ChatNotification, Layer.FrontBack, true).Set(model, delegate(bool notify)
			{
				// The request is built only when the notification dialog calls back with the
				// chosen value. ChatType is "area" for Area rooms and "group" for every other
				// type.
				model.SendChangeNotificationSettingRequest(new ChangeChatNotificationSettingRequest
				{
					ChatNotification = new global::Galvezo.Network.Rpc.ChatNotification
					{
						ChatId = model.CurrentInformation.Group.Id,
						ChatType = ((model.CurrentInformation.Type == RoomType.Area) ? "area" : "group"),
						Notify = notify
					}
				});
			});
		}

		public void OnClickGroupSetting()
		{
			Controller.Instance.AddWindow<ChatRoomCreate>(WindowType.ChatRoomCreate, Layer.FrontBack, true).InitializeSetting(model);
		}

		public void OnClickDeleteGroup()
		{
			ChatCommonConfirm chatCommonConfirm = Controller.Instance.AddWindow<ChatCommonConfirm>(WindowType.ChatCommonConfirmNegative, Layer.FrontBack, true);
			// The delete request sits inside the delegate handed to SetDialog, so nothing is sent
			// until the dialog invokes it. The title is the room name that Set wrote into the
			// label.
			chatCommonConfirm.SetDialog(roomName.text, new MessageId("Msg_Chat_0140"), new MessageId("Msg_Chat_0150"), new MessageId("Msg_Common_1130"), delegate
			{
				model.SendDeleteGroup(new DeleteChatGroupRequest
				{
					ChatGroupId = model.CurrentInformation.Group.Id.Value
				});
			});
		}

		public void OnClickLeaveButton()
		{
			ChatCommonConfirm chatCommonConfirm = Controller.Instance.AddWindow<ChatCommonConfirm>(WindowType.ChatCommonConfirmNegative, Layer.FrontBack, true);
			// Uses the same confirm-then-send pattern as deletion, with the leave messages and a
			// LeaveChatGroupRequest.
			chatCommonConfirm.SetDialog(roomName.text, new MessageId("Msg_Chat_0160"), new MessageId("Msg_Chat_0170"), new MessageId("Msg_Common_1130"), delegate
			{
				model.SendLeaveRequest(new LeaveChatGroupRequest
				{
					ChatGroupId = model.CurrentInformation.Group.Id.Value
				});
			});
		}

		private void OpenMemberList()
		{
			if (model.CurrentInformation.Type == RoomType.Area)
			{
				// The two scene checks are independent. If both Lobby and Action are loaded, two
				// requests go out and two lists open. If neither is loaded, nothing happens. Area
				// lists pass 0 as the leader id.
				if (SceneManager.GetSceneByName("Lobby").isLoaded)
				{
					Requester.Send(new GetLobbyPlayersRequest(), delegate(GetLobbyPlayersResponse res)
					{
						Controller.Instance.AddWindow<MemberList>(WindowType.MemberList, Layer.FrontBack, true).Set(res.response.LobbyPlayers, 0, OnSelectedMember);
					}, OnRecvError);
				}
				if (SceneManager.GetSceneByName("Action").isLoaded)
				{
					Requester.Send(new GetStagePlayersRequest(), delegate(GetStagePlayersResponse res)
					{
						Controller.Instance.AddWindow<MemberList>(WindowType.MemberList, Layer.FrontBack, true).Set(res.response.StagePlayers, 0, OnSelectedMember);
					}, OnRecvError);
				}
			}
			else
			{
				GetChatGroupParticipatingPlayersRequest getChatGroupParticipatingPlayersRequest = new GetChatGroupParticipatingPlayersRequest();
				getChatGroupParticipatingPlayersRequest.ChatGroupId = model.CurrentInformation.Group.Id.Value;
				Requester.Send(getChatGroupParticipatingPlayersRequest, delegate(GetChatGroupParticipatingPlayersResponse res)
				{
					// The window is created on the first response only. Later calls reuse it and
					// call Set again with the fresh players and the leader id.
					if (memberList == null)
					{
						memberList = Controller.Instance.AddWindow<MemberList>(WindowType.MemberList, Layer.FrontBack, true);
					}
					memberList.Set(res.response.ParticipatingPlayers, model.CurrentInformation.Group.LeaderId, OnSelectedMember);
				}, OnRecvError);
			}
		}

		private void OnSelectedMember(global::Galvezo.Network.Rpc.Player player)
		{
			// There are three outcomes. Selecting oneself opens the own profile. A viewer who is
			// not the leader gets the other player's profile directly. The leader gets
			// ChatMemberInformation, which receives OpenFriendCard and OpenMemberList as
			// callbacks.
			if (player.Id == global::Galvezo.Models.Player.Player.Instance.PlayerID)
			{
				Controller.Instance.AddWindow<OwnPlayerProfile>(WindowType.DetailOwnPlayer, Layer.FrontBack, true).Setup(player.AccountCode, player.Name);
			}
			else if (model.CurrentInformation.Group.LeaderId != global::Galvezo.Models.Player.Player.Instance.PlayerID)
			{
				OpenFriendCard(player.Id);
			}
			else
			{
				Controller.Instance.AddWindow<ChatMemberInformation>(WindowType.ChatMemberInformation, Layer.FrontBack, true).Set(player.Id, player.Name, model, OpenFriendCard, OpenMemberList);
			}
		}

		private void OpenFriendCard(int playerId)
		{
			GetPlayerDetailRequest getPlayerDetailRequest = new GetPlayerDetailRequest();
			getPlayerDetailRequest.PlayerId = playerId;
			Requester.Send(getPlayerDetailRequest, delegate(GetPlayerDetailResponse res)
			{
				Controller.Instance.AddWindow<OtherPlayerProfile>(WindowType.DetailOtherPlayer, Layer.FrontBack, true).Setup(res.response.PlayerDetail);
			}, OnRecvError);
		}

		private void OnRecvError(RpcErrorException error)
		{
			// Errors are only logged by their response code; no window opens and nothing is
			// retried.
			UnityEngine.Debug.LogError(error.Response.Content.Code);
		}
	}
}
