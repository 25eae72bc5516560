/*
 * A chat window that connects a ChatModel, the ChatScreen log and the ChatFooter. OnOpen wires the
 * footer events and SetMode subscribes to the model. OnClose undoes both and reads model, so
 * SetMode must have run by then. Model events refresh the screen and the footer badges, and
 * recruit-quest clicks become GoToQuest events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Api;
using Galvezo.Network.Rpc;
using Galvezo.UI;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;
using UniRx;

namespace Galvezo.Chat
{
	public class ChatWindow : Window
	{
		[SerializeField]
		private ChatScreen screen;

		[SerializeField]
		private ChatFooter footer;

		private ChatModel model;

		private bool inAction;

		/// <summary>
		/// Holds the last room list opened, so OnUpdateAttachedGroup can refresh it.
		/// </summary>
		private ChatRoomList roomListWindow;

		public ChatFooter Footer
		{
			get
			{
				return footer;
			}
		}

		/// <summary>
		/// Setting it forwards the value to the screen, which then ignores row clicks, and to the
		/// footer as InBattle.
		/// </summary>
		public bool InAction
		{
			get
			{
				return inAction;
			}
			set
			{
				screen.InAction = value;
				footer.InBattle = value;
				inAction = value;
			}
		}

		public event Action<QuestID, int> GoToQuest;

		public override void OnOpen()
		{
			base.OnOpen();
			screen.RegistEvent(AccompanyQuest);
			Footer.onOpenRoomList += OpenRoomList;
			Footer.onOpen += OnScreenOpen;
			// Reads model at call time, so this can be assigned before SetMode runs.
			Footer.getCurrentRoomAddress = delegate
			{
				return model.CurrentRoomAddress;
			};
		}

		public override void OnClose()
		{
			model.onChangeCurrentRoom -= OnChangeCurrentRoom;
			model.onAddScreen -= OnAddScreenMessage;
			model.onUpdateAttachedGroup -= OnUpdateAttachedGroup;
			Footer.onOpenRoomList -= OpenRoomList;
			Footer.onOpen -= OnScreenOpen;
			base.OnClose();
		}

		public void ChangeAuth(bool auth)
		{
			screen.Close();
			footer.ChangeAuth(auth);
		}

		public void RemoveMessage(string id)
		{
			screen.RemoveMessage(id);
		}

		public void SetMode(ChatModel model)
		{
			this.model = model;
			this.model.onChangeCurrentRoom += OnChangeCurrentRoom;
			this.model.onAddScreen += OnAddScreenMessage;
			this.model.onUpdateAttachedGroup += OnUpdateAttachedGroup;
		}

		private void ChangeChannel(string destination)
		{
			model.ChangeCurrentRoom(destination);
			UpdateBadge();
		}

		private void OnChangeCurrentRoom(string name, IEnumerable<Message> list)
		{
			screen.UpdateRoomName(name);
			screen.UpdateMessage(list);
			UpdateBadge();
		}

		private void OnAddScreenMessage(Message message)
		{
			screen.AddMessage(message);
			UpdateBadge();
		}

		private void OnUpdateAttachedGroup()
		{
			if (roomListWindow != null)
			{
				roomListWindow.Set(model, ChangeChannel);
			}
			UpdateBadge();
		}

		private void UpdateBadge()
		{
			// The badges are recomputed from the model after each room change, each new message
			// and each group update.
			footer.SetActiveJoinedBadge(model.JoinNotify);
			footer.SetActiveKickedBadge(model.KickedList.Any());
			footer.SetUnreadCount(model.UnreadNotifyCount);
		}

		private void OnScreenOpen(bool open)
		{
			if (open)
			{
				screen.Open();
			}
			else
			{
				screen.Close();
			}
		}

		private void OpenRoomList()
		{
			// The list opens only after the Chat messages load. AddTo disposes the subscription
			// together with this GameObject.
			Locator.Instance.LoadMessage("Chat").Subscribe(delegate
			{
				roomListWindow = Controller.Instance.AddWindow<ChatRoomList>(WindowType.ChatRoomList, Layer.FrontBack, true);
				roomListWindow.Set(model, ChangeChannel);
			}).AddTo(gameObject);
		}

		private void AccompanyQuest(RecruitQuestBody recruit)
		{
			// Ignored during action. If EffectiveQuest rejects the stage instance, a dialog is
			// shown instead of raising GoToQuest, and GoToQuest does nothing without a subscriber.
			if (!InAction)
			{
				if (!model.EffectiveQuest(recruit.stageInstanceId))
				{
					Controller.Instance.ShowSimpleDialog(new MessageId("Msg_Common_5060"));
				}
				else if (this.GoToQuest != null)
				{
					this.GoToQuest(new QuestID(recruit.questId), recruit.stageInstanceId);
				}
			}
		}

		public void OpenGroupSearchWindow()
		{
			roomListWindow = Controller.Instance.AddWindow<ChatRoomList>(WindowType.ChatRoomList, Layer.FrontBack, true);
			roomListWindow.Set(model, ChangeChannel);
			roomListWindow.OpenChatRoomSearch();
		}
	}
}
