using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Host;
using Galvezo.Network.LobbyServer;
using Galvezo.Scene;
using Galvezo.Scene.Lobby.Character.Npc;
using Galvezo.Scene.Lobby.Character.Npc.Popup;
using Galvezo.Scene.Lobby.Signboard;
using Galvezo.Scene.Lobby.Signboard.Syncronizer;
using Galvezo.Server;
using Galvezo.UI;
using Galvezo.UI.QuestSelect;
using Galvezo.Utility;
using SolteRex;
using SolteRex.Lobby;
using UniRx;
using UnityEngine;
using Xunit;
using LobbyController = Galvezo.Scene.Lobby.Controller;
using LobbyServer = Galvezo.Server.LobbyServer;

namespace Galvezo.Tests
{
	public class LobbyTests
	{
		/// <summary>
		/// Message id passed to LobbyServer.Send to push signboards. Its payload is an array of
		/// signboard arrays, each built by Signboard.
		/// </summary>
		const int SyncInvitationSignboardId = 1230088308;
		const int EnterQuestFromSignboardId = 1215631476;	// LobbyServerSessionSender

		// The program's way into the lobby: Start, Title (with the person's taps), Lobby, until the own avatar is synced.
		static LobbyController EnterLobby()
		{
			World.Start();
			Taps.Reset();
			Program.Boot();
			// Set from inside the predicate, so it holds the last controller seen when the run
			// ends.
			LobbyController lobby = null;
			// Taps.Step runs on every poll, so the scripted taps through Title advance while the
			// wait lasts. The run allows 60 seconds because the whole boot happens inside it.
			World.Run(() =>
			{
				Taps.Step();
				lobby = Object.FindObjectOfType<LobbyController>();
				return lobby != null && lobby.MyPlayer != null;
			}, 60f);
			return lobby;
		}

		static object[] Signboard(int id)
		{
			return new object[] { LobbyServer.OtherPlayerId, LobbyServer.SignboardQuestId, (int)QuestDifficulty.Normal, id, (byte)1 };
		}

		static int[] ShownIds(LobbyController lobby)
		{
			// Sorted ascending, so the comparisons below do not depend on the order in which the
			// signboards are listed.
			return lobby.GetInvitationSignboardList().Select(s => Scenes.Get<InvitationSignboardInformation>(s, "information").SignboardID.Value).OrderBy(id => id).ToArray();
		}

		static int Queued(LobbyController lobby)
		{
			// Follows signboardConnection to its syncronizer. If that is not a
			// SignboardSyncronizer the count is reported as 0, not as an error.
			var syncronizer = Scenes.Get<object>(Scenes.Get<object>(lobby, "signboardConnection"), "syncronizer");
			return syncronizer is SignboardSyncronizer ? Scenes.Get<SignboardQueue>(syncronizer, "signboardQueue").Count : 0;
		}

		[Fact]
		public void LoginHandshakeThroughTheSessionSyncsTheLobbyAndTheHeartbeatKeepsItAlive()
		{
			World.Start();
			Scenes.BuildPersistent();
			// Each scene the builder is asked for becomes an empty GameObject holding a
			// PrefabHolder named after the scene, for example "Title" gives "TitlePrefabHolder".
			Engine.SceneBuilder = name => new GameObject(name + "PrefabHolder").AddComponent<PrefabHolder>();
			UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
			Session session = null;
			ConnectRealTimeServer.ConnectToLobbyServer(StandIns.Settings.Host, StandIns.Settings.Lobby).Subscribe(s => session = s);
			// The handlers are attached only once the session exists, so the Subscribe callback
			// must have fired before anything below runs.
			World.Run(() => session != null);
			try
			{
				var results = new List<LoginResult>();
				var order = new List<string>();
				SyncMyCharacter mine = null;
				EarlierOtherCharacters others = null;
				bool delayed = false;
				// Set only if the session's delayed-communication check fires. The heartbeat check
				// at the end expects it to stay false.
				session.onDelayedCommunication += () => delayed = true;
				session.Receiver.OnRecvLoginResult += r => results.Add(r);
				session.Receiver.OnRecvEarlierOtherCharacters += r => { others = r; order.Add("others"); };
				session.Receiver.OnRecvInvitationSignboards += r => order.Add("signboards");
				session.Receiver.OnRecvSyncMyCharacter += r => { mine = r; order.Add("mine"); };

				session.Sender.SendLoginRequest(new SolteRex.Lobby.LoginRequest { playerID = ApiAnswers.PlayerId.ToString(), authToken = "stale-token" });
				World.Run(() => results.Count == 1);
				Assert.False(results[0].success);
				Assert.Equal(LoginResultReason.FailedToAuthLogin, results[0].reason);

				session.Sender.SendLoginRequest(new SolteRex.Lobby.LoginRequest { playerID = ApiAnswers.PlayerId.ToString(), authToken = ApiAnswers.LobbyToken });
				World.Run(() => results.Count == 2);
				Assert.True(results[1].success);
				Assert.Equal(ApiAnswers.PlayerId.ToString(), results[1].playerID.ToString());
				Assert.Equal(LobbyServer.MapName, results[1].mapName);

				session.Sender.SendMyCharacter(new MyCharacter { playerID = results[1].playerID });
				World.Run(() => mine != null);
				Assert.Equal(new[] { "others", "signboards", "mine" }, order);
				Assert.Equal(LobbyServer.MasterId, mine.masterID.ToString());
				Assert.Equal(ApiAnswers.PlayerName, mine.playerName);
				Assert.Equal(LobbyServer.OtherPlayerId, others.characters[0].playerID.ToString());

				// Past the 10-second delay check: the stand-in's heartbeats (answered by the session) keep the timer from firing.
				Engine.RunUntil(() => false, 11f);
				// The predicate never becomes true, so the loop runs the full 11 seconds before
				// this check.
				Assert.False(delayed);
			}
			finally
			{
				// Disconnect sits in finally so a failed assertion does not leave the session open
				// for the next test.
				session.Disconnect();
			}
		}

		[Fact]
		public void InvitationSignboardsAreShownQueuedBeyondFiveAndReplacedWhenWithdrawn()
		{
			var lobby = EnterLobby();
			World.Run(() => lobby.GetInvitationSignboardList().Count == 1);
			var first = lobby.GetInvitationSignboardList()[0];
			Assert.Same(lobby.WorldSpaceUIGenerator.SignboardRoot, first.transform.parent);
			Assert.Equal(LobbyServer.OtherPlayerId, Scenes.Get<InvitationSignboardInformation>(first, "information").HostPlayerID.ToString());
			// The member count label shows "4" for this signboard's quest.
			Assert.Equal("4", Scenes.Get<TMPro.TextMeshProUGUI>(first, "maxMemberCount").text);

			// Five are shown at most: the sixth waits in the queue.
			for (int id = 2; id <= 6; id++)
				LobbyServer.Send(SyncInvitationSignboardId, new object[] { Signboard(id) });
			// Ids 2 to 6 add five more, six in total. With room for five, exactly one waits in the
			// queue.
			World.Run(() => Queued(lobby) == 1);
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, ShownIds(lobby));

			// Withdrawn: the first is taken down and the queued one takes its place.
			LobbyServer.WithdrawSignboard();
			// Waiting on id 1 alone can end before the queued signboard is shown, so the full list
			// is checked separately below.
			World.Run(() => !ShownIds(lobby).Contains(1));
			Assert.Equal(new[] { 2, 3, 4, 5, 6 }, ShownIds(lobby));
			// Unity's overloaded == reports a destroyed object as null only after the destroy is
			// carried out at the end of a frame, so two frames run first.
			Engine.RunFrames(2);
			Assert.True(first == null);
			lobby.Dispose();
		}

		[Fact]
		public void QuestNpcPopupShowsTheLatestReleasedQuestAndOpensItsDetails()
		{
			var lobby = EnterLobby();
			// NPCs are held in a dictionary keyed by NPC name. "Npc_Quest_001" is the quest NPC
			// whose popup is checked.
			var npc = (QuestNpc)Scenes.Get<IDictionary>(lobby, "npcs")["Npc_Quest_001"];
			var popup = Scenes.Get<QuestPopup>(npc, "questPopup");
			Assert.Same(Scenes.Get<Transform>(lobby.WorldSpaceUIGenerator, "npcPopupRoot"), popup.transform.parent);
			// The popup is activated only when its quest is in season, so both must hold before it
			// is read.
			World.Run(() => popup.InSeason && popup.gameObject.activeSelf);
			Assert.False(Scenes.Get<GameObject>(popup, "newIconImage").activeSelf);	// the stand-in's quests are all played once

			Taps.Click(Scenes.Get<Galvezo.UI.Button>(popup, "button"));
			QuestDetailWindow detail = null;
			World.Run(() => (detail = Object.FindObjectOfType<QuestDetailWindow>()) != null);
			Assert.Equal(LobbyServer.SignboardQuestId, Scenes.Get<QuestID>(detail, "questId").ToString());
			Assert.True(Scenes.Get<UnityEngine.UI.Button>(detail, "depatureButton").interactable);
			lobby.Dispose();
		}

		[Fact]
		public void TheSignboardsQuestDetailDepartsIntoItsBattleAndTheResultLeadsBackToTheLobby()
		{
			var lobby = World.EnterLobby();
			World.Run(() => lobby.GetInvitationSignboardList().Count == 1);
			// Tapping the signboard itself opens the same detail window as the NPC popup, but the
			// departure below goes through the signboard path.
			Taps.Click(Scenes.Get<UnityEngine.UI.Button>(lobby.GetInvitationSignboardList()[0], "button"));
			QuestDetailWindow detail = null;
			// The departure button is tapped only once Taps.Ready reports it can take a tap;
			// tapping earlier could be missed.
			World.Run(() => (detail = Object.FindObjectOfType<QuestDetailWindow>()) != null && Taps.Ready(Scenes.Get<UnityEngine.UI.Button>(detail, "depatureButton")));
			var information = Scenes.Get<QuestSelectInformation>(detail, "information");
			Assert.Equal("No.3 " + Locator.Instance.Message.GetNameOrDefault(LobbyServer.SignboardQuestId), Scenes.Get<SyncText>(information, "questTitleLabel").text);

			Taps.Click(Scenes.Get<UnityEngine.UI.Button>(detail, "depatureButton"));
			Galvezo.Scene.Action.Controller battle = null;
			// The wait ends only when the battle scene's controller exists and has its enemies,
			// not as soon as the scene loads.
			World.Run(() => (battle = Object.FindObjectOfType<Galvezo.Scene.Action.Controller>()) != null && battle.EnemyCharacters.Count > 0, 60f);
			// Leaving through a signboard must send the lobby server this message, and the
			// join_stage API call must carry the signboard id as the stage instance with
			// UsedSignboard set.
			Assert.Contains(EnterQuestFromSignboardId, LobbyServer.ReceivedMessageIds);
			var join = (Galvezo.Network.Rpc.JoinStageRequest)ApiServer.LastRequest("/join_stage");
			Assert.Equal(new object[] { LobbyServer.SignboardQuestId, LobbyServer.SignboardId, true }, new object[] { join.QuestId, join.StageInstanceId, join.UsedSignboard });
			Assert.Equal("Enemy_Ant_001", battle.EnemyCharacters[ActionServer.EnemyInstanceId].EnemyID);

			// The person beats it and goes through the result back to the lobby, faded in.
			World.Run(() => { Taps.Step(); return Taps.Done; }, 60f);
			// The scripted taps play through the battle, the result and the way back. Any problem
			// World records on that route fails the test.
			Assert.Empty(World.Problems);
		}
	}
}
