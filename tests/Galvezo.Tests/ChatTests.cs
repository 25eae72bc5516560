using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Galvezo.Chat;
using Galvezo.Host;
using Galvezo.Network.Rpc;
using Galvezo.Server;
using SolteRex;
using UnityEngine;
using Xunit;
using Message = Galvezo.Chat.Message;

namespace Galvezo.Tests
{
	public class ChatTests
	{
		/// <summary>
		/// Reads the named member of target through Scenes.Get, so the tests can reach a window's
		/// private UI references by their field names.
		/// </summary>
		static T Field<T>(object target, string name)
		{
			return Scenes.Get<T>(target, name);
		}

		// The host's Lobby with the chat connected and the lobby's area room current; its chat footer.
		static ChatFooter Lobby()
		{
			// A new process starts unconnected: drop the XMPP client an earlier test's login left connected.
			ChatOperator.Disconnect();
			World.EnterLobby();
			var footer = ChatController.Instance.Window.Footer;
			// Waits for both the connection and the current room address, so callers always start
			// with the lobby's area room current rather than just a connected client; the address
			// is the room name, "@muc." and the chat service name.
			World.Run(() => ChatOperator.IsConnected() && footer.getCurrentRoomAddress() == LobbyServer.ChatRoom + "@muc." + ApiAnswers.ChatService);
			return footer;
		}

		[Fact]
		public void InTheLobbyTheAreaChatCarriesATypedRemarkAndAStampChosenFromTheStampWindow()
		{
			// The handlers are attached before anything is typed, so the echoes of both sends are
			// captured.
			var footer = Lobby();
			var chat = ChatController.Instance;
			var said = new List<string>();
			var stamps = new List<IconID>();
			// Each received remark is recorded as "speaker:text"; the third handler argument is
			// ignored.
			chat.onRecvMessage += (speaker, text, ng) => said.Add(speaker + ":" + text);
			chat.onRecvStamp += (speaker, stamp) => stamps.Add(stamp);
			Taps.Type(Field<UnityEngine.UI.InputField>(footer, "inputField"), "こんにちは");
			World.Click(Field<UnityEngine.UI.Button>(footer, "sendButton"));
			World.Click(Field<UnityEngine.UI.Button>(footer, "stampButton"));
			// The stamp window lists one StampItem per normal stamp the icon loader knows.
			var items = Field<UnityEngine.UI.ScrollRect>(World.Opened<StampWindow>(), "scrollRect").content.GetComponentsInChildren<StampItem>();
			Assert.Equal(Galvezo.Asset.IconLoader.NormalStamp.Length, items.Length);
			World.Click(Field<UnityEngine.UI.Button>(items[0], "button"));
			// Waits until one remark and one stamp have come back and the stamp window is gone, so
			// choosing a stamp both sends it and closes the window.
			World.Run(() => said.Count == 1 && stamps.Count == 1 && UnityEngine.Object.FindObjectOfType<StampWindow>() == null);

			// The speaker of the echoed remark is the player's own id.
			Assert.Equal(ApiAnswers.PlayerId + ":こんにちは", said[0]);
			Assert.Equal("stmp_002", stamps[0].Value);
			// In the chat log: the remark and the stamp as the player's own.
			var own = chat.Window.GetComponentsInChildren<Transform>().Where(t => t.name == "ownRemarkPrefab(Clone)").ToList();
			// Exactly two own entries, in send order: the typed remark first, then the stamp.
			Assert.Equal(2, own.Count);
			Assert.Equal("こんにちは", own[0].Find("body").GetComponent<UnityEngine.UI.Text>().text);
			var stampImage = own[1].Find("stampImage").GetComponent<Galvezo.UI.IconImage>();
			// The stamp sprite arrives after the log entry is built, so its name can only be
			// compared once it is set.
			World.Run(() => stampImage.sprite != null);
			Assert.Equal("stmp_002", stampImage.sprite.name);
			Assert.Empty(World.Problems);
		}

		[Fact]
		public void TheRoomListCreatesAGroupWithoutNgWordsThenItsSettingsRenameItListItsMembersAndTakeItOffTheList()
		{
			var footer = Lobby();
			World.Click(Field<UnityEngine.UI.Button>(footer, "roomListButton"));
			var list = World.Opened<ChatRoomList>();
			// Reads the titles afresh on every call, so each use reflects the list after the
			// latest update.
			Func<string[]> rooms = () => list.GetComponentsInChildren<ChatRoomItem>().Select(x => Field<UnityEngine.UI.Text>(x, "roomTitle").text).ToArray();
			// At the start the list holds only the lobby's area room.
			Assert.Equal(new[] { LobbyServer.ChatRoom }, rooms());

			// "バカ" is an NG word of the master data: the error dialog shows, nothing is sent and the window stays open.
			World.Click(list, "button_add");
			var create = World.Opened<ChatRoomCreate>();
			Taps.Type(Field<UnityEngine.UI.InputField>(create, "inputField"), "バカの部屋");
			World.Click(create, "button_departure");
			var error = World.Opened<Galvezo.UI.Dialog.CommonDialog>();
			Assert.Equal("Msg_Chat_0280", Field<Galvezo.UI.SyncText>(error, "bodyText").text);
			World.Click(Field<UnityEngine.UI.Button>(error, "closeButton"));
			// The null-conditional covers the case where no create request has been recorded at
			// all; either way the NG name must not be the last one sent.
			Assert.NotEqual("バカの部屋", (ApiServer.LastRequest("/create_chat_group") as CreateChatGroupRequest)?.Name);
			// A Unity object converts to true only while it is not destroyed, so this checks the
			// create window is still open after the error.
			Assert.True(create);
			Taps.Type(Field<UnityEngine.UI.InputField>(create, "inputField"), "雑談");
			World.Click(create, "button_departure");
			World.Run(() => rooms().Contains("雑談"));
			// The accepted name is what the create request carried, and the new group is listed
			// after the lobby room.
			Assert.Equal("雑談", ((CreateChatGroupRequest)ApiServer.LastRequest("/create_chat_group")).Name);
			Assert.Equal(new[] { LobbyServer.ChatRoom, "雑談" }, rooms());

			// The group chosen, its settings: its info renames it.
			var group = list.GetComponentsInChildren<ChatRoomItem>()[1];
			World.Click(group);
			World.Click(Field<GameObject>(group, "configButton").transform);
			var setting = World.Opened<ChatRoomSetting>();
			World.Click(setting, "Panel/button_info");
			var edit = World.Opened<ChatRoomCreate>();
			Taps.Type(Field<UnityEngine.UI.InputField>(edit, "inputField"), "クエスト");
			World.Click(edit, "button_departure");
			World.Run(() => rooms().Contains("クエスト"));
			// The open settings window shows the new name as well as the room list.
			Assert.Equal("クエスト", Field<UnityEngine.UI.Text>(setting, "roomName").text);

			// Its members: the own player.
			World.Click(setting, "Panel/button_member");
			var memberList = World.Opened<MemberList>();
			var members = Field<UnityEngine.UI.ScrollRect>(memberList, "scrollView").content;
			// The member list fills after it opens, so the test waits for at least one child.
			World.Run(() => members.childCount > 0);
			Assert.Equal(new[] { ApiAnswers.PlayerName }, members.GetComponentsInChildren<MemberListItem>().Select(x => Field<UnityEngine.UI.Text>(x, "nameText").text));
			// Closes the member list the way the back key would, returning to the settings window.
			memberList.OnBackKey();

			// Its leader leaves it by deleting it (the leave button is for the other members).
			Assert.False(setting.transform.Find("Panel/button_leave").GetComponent<UnityEngine.UI.Button>().interactable);
			World.Click(setting, "Panel/button_delete");
			World.Click(World.Opened<ChatCommonConfirm>(), "button_departure");
			World.Run(() => !rooms().Contains("クエスト"));
			Assert.Equal(new[] { LobbyServer.ChatRoom }, rooms());
			Assert.Equal(ApiAnswers.ChatGroupId, ((DeleteChatGroupRequest)ApiServer.LastRequest("/delete_chat_group")).ChatGroupId);
			Assert.Empty(World.Problems);
		}

		[Fact]
		public void CreatingRenamingAndLeavingAGroupGoThroughTheApiAndChangeTheRoomList()
		{
			World.Start();
			var model = new ChatModel();
			model.SendCreateGroup(new CreateChatGroupRequest { Name = "雑談", Category = ChatController.groupCategoryTalk });
			// The created group is listed once the API reply arrives, and it becomes current with
			// the room address "group_1@muc." plus the chat service.
			World.Run(() => model.AllAttachedGroup.Count == 1);
			var group = model.CurrentInformation.Group;
			Assert.Equal(new object[] { ApiAnswers.ChatGroupId, "雑談", "group_1@muc." + ApiAnswers.ChatService }, new object[] { group.Id, group.Name, model.CurrentRoomAddress });

			// A message is logged before the rename so the test can show that renaming keeps the
			// room's log.
			model.AddMessage(group.RoomAddress, new Message("m1", DateTime.Now, MessageCategory.Message, new Body { message = new MessageBody { body = "やあ" } }));
			string shownName = null;
			// The rename is seen through onChangeCurrentRoom, which gives the room's new name.
			model.onChangeCurrentRoom += (name, log) => shownName = name;
			model.SendChangeNameRequest(new ChangeChatNameRequest { ChatGroupId = group.Id.Value, Name = "クエスト" });
			World.Run(() => shownName != null);
			Assert.Equal("クエスト", model.AllAttachedGroup.Single().Group.Name);
			Assert.Contains(model.CurrentInformation.Messages, m => m.Id == "m1");

			model.SendLeaveRequest(new LeaveChatGroupRequest { ChatGroupId = group.Id.Value });
			World.Run(() => model.AllAttachedGroup.Count == 0);
			Assert.Equal(group.Id.Value, ((LeaveChatGroupRequest)ApiServer.LastRequest("/leave_chat_group")).ChatGroupId);
			// Leaving the only, current group leaves no current room address.
			Assert.Null(model.CurrentRoomAddress);
		}

		// The JSON goes as the text of the XMPP <body> element: it must be well-formed XML and read back as it was sent.
		[Fact]
		public void SerializedRemarkReadsBackThroughTheXmlBody()
		{
			// The speaker name and body hold &, quotes, <, > and a backslash, so both the JSON
			// escaping and its survival inside XML are exercised.
			var json = MessageSelializer.ToJson(MessageCategory.Message, "1001", "A&\"B\"", "chara_001", "<b>'x' \\ y</b>");
			var body = new XmlDocument();
			// LoadXml throws on text that is not well-formed, which would fail the test here.
			body.LoadXml("<body>" + json + "</body>");
			string deleted;
			var stamp = DateTime.Now;
			// InnerText undoes the XML escaping; the id, own flag and timestamp come from the
			// arguments rather than the JSON, and the result is nullable, hence Value.
			var back = MessageSelializer.FromJson("id1", true, stamp, body.DocumentElement.InnerText, out deleted).Value;

			Assert.Equal(new object[] { "id1", MessageCategory.Message, true, stamp }, new object[] { back.Id, back.Category, back.IsOwn, back.Timestamp });
			Assert.Equal(new[] { "1001", "A&\"B\"", "chara_001", "<b>'x' \\ y</b>" },
				new[] { back.body.message.speakerId, back.body.message.speakerName, back.body.message.speakerMasterId, back.body.message.body });

			// A stamp keeps its stamp id in the body field, here with an empty master id.
			var stampJson = MessageSelializer.ToJson(MessageCategory.Stamp, "1001", "A", "", "stmp_003");
			Assert.Equal("stmp_003", MessageSelializer.FromJson("id2", false, stamp, stampJson, out deleted).Value.body.message.body);

			// A DeleteMessage entry yields no message and reports the deleted id through the out
			// parameter.
			Assert.Null(MessageSelializer.FromJson("id3", false, stamp, "{\"category\":\"DeleteMessage\",\"messageId\":\"id1\"}", out deleted));
			Assert.Equal("id1", deleted);
			// Text that is not JSON yields null rather than throwing.
			Assert.Null(MessageSelializer.FromJson("id4", false, stamp, "not json", out deleted));
		}
	}
}
