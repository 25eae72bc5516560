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
		[Fact]
		public void AfterTheTitleLoginTheAreaChatCarriesTheOwnRemarkAndStamp()
		{
			// A new process starts unconnected: drop the XMPP client an earlier test's login left connected.
			ChatOperator.Disconnect();
			World.Start();
			Taps.Reset();
			Program.Boot();
			Assert.True(Program.RunUntilScene("Lobby", 120f));
			var chat = ChatController.Instance;
			var footer = chat.Window.Footer;
			var room = LobbyServer.ChatRoom + "@muc." + ApiAnswers.ChatService;
			World.Run(() => ChatOperator.IsConnected() && footer.getCurrentRoomAddress() == room);

			var said = new List<string>();
			var stamps = new List<IconID>();
			chat.onRecvMessage += (speaker, text, ng) => said.Add(speaker + ":" + text);
			chat.onRecvStamp += (speaker, stamp) => stamps.Add(stamp);
			Scenes.Get<UnityEngine.UI.InputField>(footer, "inputField").text = "こんにちは";
			Taps.Click(Scenes.Get<UnityEngine.UI.Button>(footer, "sendButton"));
			chat.SendStamp(room, new IconID("stmp_002"));
			World.Run(() => said.Count == 1 && stamps.Count == 1);

			Assert.Equal(ApiAnswers.PlayerId + ":こんにちは", said[0]);
			Assert.Equal("stmp_002", stamps[0].Value);
			// In the chat log: the remark and the stamp as the player's own.
			var own = chat.Window.GetComponentsInChildren<Transform>().Where(t => t.name == "ownRemarkPrefab(Clone)").ToList();
			Assert.Equal(2, own.Count);
			Assert.Equal("こんにちは", own[0].Find("body").GetComponent<UnityEngine.UI.Text>().text);
			var stampImage = own[1].Find("stampImage").GetComponent<Galvezo.UI.IconImage>();
			World.Run(() => stampImage.sprite != null);
			Assert.Equal("stmp_002", stampImage.sprite.name);
		}

		[Fact]
		public void CreatingRenamingAndLeavingAGroupGoThroughTheApiAndChangeTheRoomList()
		{
			World.Start();
			var model = new ChatModel();
			model.SendCreateGroup(new CreateChatGroupRequest { Name = "雑談", Category = ChatController.groupCategoryTalk });
			World.Run(() => model.AllAttachedGroup.Count == 1);
			var group = model.CurrentInformation.Group;
			Assert.Equal(new object[] { ApiAnswers.ChatGroupId, "雑談", "group_1@muc." + ApiAnswers.ChatService }, new object[] { group.Id, group.Name, model.CurrentRoomAddress });

			model.AddMessage(group.RoomAddress, new Message("m1", DateTime.Now, MessageCategory.Message, new Body { message = new MessageBody { body = "やあ" } }));
			string shownName = null;
			model.onChangeCurrentRoom += (name, log) => shownName = name;
			model.SendChangeNameRequest(new ChangeChatNameRequest { ChatGroupId = group.Id.Value, Name = "クエスト" });
			World.Run(() => shownName != null);
			Assert.Equal("クエスト", model.AllAttachedGroup.Single().Group.Name);
			Assert.Contains(model.CurrentInformation.Messages, m => m.Id == "m1");

			model.SendLeaveRequest(new LeaveChatGroupRequest { ChatGroupId = group.Id.Value });
			World.Run(() => model.AllAttachedGroup.Count == 0);
			Assert.Equal(group.Id.Value, ((LeaveChatGroupRequest)ApiServer.LastRequest("/leave_chat_group")).ChatGroupId);
			Assert.Null(model.CurrentRoomAddress);
		}

		// The JSON goes as the text of the XMPP <body> element: it must be well-formed XML and read back as it was sent.
		[Fact]
		public void SerializedRemarkReadsBackThroughTheXmlBody()
		{
			var json = MessageSelializer.ToJson(MessageCategory.Message, "1001", "A&\"B\"", "chara_001", "<b>'x' \\ y</b>");
			var body = new XmlDocument();
			body.LoadXml("<body>" + json + "</body>");
			string deleted;
			var stamp = DateTime.Now;
			var back = MessageSelializer.FromJson("id1", true, stamp, body.DocumentElement.InnerText, out deleted).Value;

			Assert.Equal(new object[] { "id1", MessageCategory.Message, true, stamp }, new object[] { back.Id, back.Category, back.IsOwn, back.Timestamp });
			Assert.Equal(new[] { "1001", "A&\"B\"", "chara_001", "<b>'x' \\ y</b>" },
				new[] { back.body.message.speakerId, back.body.message.speakerName, back.body.message.speakerMasterId, back.body.message.body });

			var stampJson = MessageSelializer.ToJson(MessageCategory.Stamp, "1001", "A", "", "stmp_003");
			Assert.Equal("stmp_003", MessageSelializer.FromJson("id2", false, stamp, stampJson, out deleted).Value.body.message.body);

			Assert.Null(MessageSelializer.FromJson("id3", false, stamp, "{\"category\":\"DeleteMessage\",\"messageId\":\"id1\"}", out deleted));
			Assert.Equal("id1", deleted);
			Assert.Null(MessageSelializer.FromJson("id4", false, stamp, "not json", out deleted));
		}
	}
}
