using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Host;
using Galvezo.Network.ActionServer;
using GetQuestResultResponseData = Galvezo.Network.Rpc.GetQuestResultResponseData;
using Galvezo.Scene;
using Galvezo.Server;
using Galvezo.UI;
using SolteRex;
using SolteRex.Action;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Action = Galvezo.Scene.Action;
using Object = UnityEngine.Object;

namespace Galvezo.Tests
{
	public class BattleTests
	{
		const string QuestId = "Quest_Sto_N_001_B_001";

		/// <summary>From the start through the title to the lobby, then the quest started as the lobby starts it.</summary>
		static Action.Controller StartQuest()
		{
			World.Start();
			Taps.Reset();
			Build.FreshInstall();
			Program.Boot();
			Assert.True(Program.RunUntilScene("Lobby", 60f), "no lobby");
			var lobby = Object.FindObjectOfType<Galvezo.Scene.Lobby.Controller>();
			World.Run(() => { Taps.Step(); return lobby.MyPlayer != null; });
			ActionServer.ClearReceived();
			lobby.LoadActionScene(new QuestID(QuestId));
			Assert.True(Program.RunUntilScene("Action", 20f), "no action scene");
			return Object.FindObjectOfType<Action.Controller>();
		}

		[Fact]
		public void ActionSessionLogsInWithTheStageTokenAndDispatchesTheServerMessages()
		{
			World.Start();
			Scenes.BuildUi();
			Session session = null;
			ConnectRealTimeServer.ConnectToActionServer(StandIns.Settings.Host, StandIns.Settings.Action, e => { }).Subscribe(s => session = s);
			World.Run(() => session != null);
			var results = new List<LoginResult>();
			SyncMyCharacter own = null;
			session.Receiver.OnRecvLoginResult += results.Add;
			session.Receiver.OnRecvSyncMyCharacter += m => own = m;

			session.Sender.SendLoginRequest(new LoginRequest { playerID = "1001", authToken = "wrong" });
			World.Run(() => results.Count == 1);
			session.Sender.SendLoginRequest(new LoginRequest { playerID = "1001", authToken = ApiAnswers.StageToken });
			World.Run(() => results.Count == 2);
			session.Sender.SendMyCharacter(new MyCharacter { playerID = new PlayerID("1001") });
			World.Run(() => own != null);
			session.Disconnect();

			Assert.False(results[0].success);
			Assert.Equal(LoginResultReason.FailedToAuthLogin, results[0].reason);
			Assert.True(results[1].success);
			Assert.Equal(ActionServer.MapName, results[1].mapName);
			Assert.Contains("Enemy_Ant_001", results[1].resourceListRawJson);
			Assert.Equal(SyncMyCharacterResult.Success, own.result);
			Assert.Equal(new[] { 0, 1, 2 }, own.status.Select(x => x.order).ToArray());
		}

		[Fact]
		public void QuestSpawnsAnEnemyThatATapKillsAndTheResultFollowsTheFinish()
		{
			var controller = StartQuest();
			World.Run(() => controller.EnemyCharacters.Count > 0, 30f);

			Assert.Equal(new[] { -1909946655, -2032934687 }, ActionServer.ReceivedMessageIds.Take(2));	// LoginRequest, MyCharacter
			Assert.Contains(1437815757, ActionServer.ReceivedMessageIds);	// LoadCompleteNotification
			Assert.Equal(ApiAnswers.PlayerId.ToString(), controller.MyCharacter.PlayerID.Value);
			Assert.Equal(3, controller.MyCharacter.CharacterDeck.Characters.Count);
			var enemy = controller.EnemyCharacters[ActionServer.EnemyInstanceId];
			Assert.Equal("Enemy_Ant_001", enemy.EnemyID);
			Assert.Equal(1000, enemy.Status.Hp.Value);
			Assert.Equal(new Vector3(0f, 0f, 5f), enemy.Controller.transform.position);
			Assert.Null(Object.FindObjectOfType<Galvezo.UI.Result.ResultWindow>());

			World.Run(() => Action.Input.ActionInputManager.Instance.Handler.ButtonEnable(Galvezo.Utility.Input.InputType.Attack));
			controller.MyCharacter.ChangeAutoState(Action.AutoBattle.AutoBattle.Type.None);	// manual play, as the debug window sets it
			Taps.TapField();
			World.Run(() => ActionServer.ReceivedMessageIds.Contains(-1929432351), 5f);	// PlayerAttack
			World.Run(() => controller.EnemyCharacters.Count == 0, 5f);
			Assert.True(enemy.State.IsDown.Value);

			Galvezo.UI.Result.ResultWindow result = null;
			World.Run(() => (result = Object.FindObjectOfType<Galvezo.UI.Result.ResultWindow>()) != null, 15f);
			Assert.Equal(100, Scenes.Get<GetQuestResultResponseData>(result, "reward").ObtainedGold);
		}

		[Fact]
		public void PvPStartAndFinishReachPvPController()
		{
			World.Start();
			Engine.SceneBuilder = name => Scenes.AddPrefabs(new GameObject(name + "PrefabHolder").AddComponent<PrefabHolder>(), Scenes.ActionWindows);
			Scenes.BuildUi();
			SceneManager.LoadScene("Action");
			Session session = null;
			ConnectRealTimeServer.ConnectToActionServer(StandIns.Settings.Host, StandIns.Settings.Action, e => { }).Subscribe(s => session = s);
			World.Run(() => session != null);
			var loggedIn = false;
			session.Receiver.OnRecvLoginResult += r => loggedIn = r.success;
			session.Sender.SendLoginRequest(new LoginRequest { playerID = "1001", authToken = ApiAnswers.StageToken });
			World.Run(() => loggedIn);

			var pvp = Placeholders.Create<Action.PvP.PvPController>("PvPController");
			pvp.MyIdentificationFriendOrFoe = IdentificationFriendOrFoe.A;
			var won = new List<bool>();
			pvp.Initialize(session.Receiver, (cleared, killed, time) => won.Add(cleared), reason => { });
			Engine.RunFrames(2);
			var ready = Object.FindObjectOfType<Galvezo.UI.Battle.PvPReady>();
			Assert.NotNull(ready);

			ActionServer.Send(-2132897055, new object[0]);	// PvPStart
			World.Run(() => pvp.IsStarted);
			Engine.RunFrames(10);
			Assert.True(ready == null);
			ActionServer.Send(-2040651039, new object[] { (int)IdentificationFriendOrFoe.B });	// PvPFinished: the other team lost
			World.Run(() => won.Count == 1);
			ActionServer.Send(-2040651039, new object[] { (int)IdentificationFriendOrFoe.A });
			World.Run(() => won.Count == 2);
			session.Disconnect();

			Assert.Equal(new[] { true, false }, won);
		}
	}
}
