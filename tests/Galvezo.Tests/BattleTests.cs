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
		static Action.Controller StartQuest(Action.AutoBattle.AutoBattle.Type savedAutoMode = Action.AutoBattle.AutoBattle.Type.NoUseSkill)
		{
			var lobby = World.EnterLobby();
			Galvezo.Utility.ClientSaveData.SetInt(Galvezo.Utility.ClientSaveDataKey.AutoMode, (int)savedAutoMode);	// what the last battle saved; a fresh install's is NoUseSkill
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
		public void QuestSpawnsAnEnemyThatATapKillsAndTheResultShowsItsPanels()
		{
			var controller = StartQuest(Action.AutoBattle.AutoBattle.Type.None);	// the last battle was played by hand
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

			// The own character in the first of the party's rows (the others "EMPTY"); the person's "next" through the panels, each once it
			// has played: the clear reward with the answer's gold, the quest's two drops, its first clear's iteration reward.
			var rows = Scenes.Get<Galvezo.UI.Result.ResultCharacter[]>(Scenes.Get<Component>(result, "teamMember"), "characterObjects");
			Assert.Equal(ApiAnswers.PlayerName, Scenes.Get<UnityEngine.UI.Text>(rows[0], "nameText").text);
			Assert.Equal(new[] { false, true, true, true }, rows.Select(r => r.transform.Find("Text").gameObject.activeSelf));
			var next = Scenes.Get<UnityEngine.UI.Button>(result, "nextButton");
			World.Run(() => { Taps.Step(); return !next.gameObject.activeSelf; });
			var panels = Scenes.Get<RectTransform[]>(result, "panels");
			Assert.Equal("100", Scenes.Get<SyncText>(panels[0].GetComponent<Galvezo.UI.Result.ResultClearReward>(), "obtainGoldText").text);
			Assert.Equal(2, Scenes.Get<UnityEngine.UI.ScrollRect>(panels[1].GetComponent<Galvezo.UI.Result.ResultDropReward>(), "scrollView").content.childCount);
			Assert.Equal("1", Scenes.Get<SyncText>(panels[2].GetComponent<Galvezo.UI.Result.ResultIterationReward>(), "countText").text);

			// Back in the Lobby, the battle's end has disposed the own character.
			var own = controller.MyCharacter;
			World.Run(() => { Taps.Step(); return SceneManager.GetActiveScene().name == "Lobby"; }, 30f);
			Assert.True(Scenes.Get<CompositeDisposable>(own, "disposable").IsDisposed);
			Assert.Empty(World.Problems);
		}

		[Fact]
		public void AWazaAnotherThatCancelsItAndTheServersStunBlowAndDownRunOnTheOwnCharacter()
		{
			var controller = StartQuest();
			var input = Action.Input.ActionInputManager.Instance;
			World.Run(() => controller.EnemyCharacters.Count > 0 && input.Handler.ButtonEnable(Galvezo.Utility.Input.InputType.Attack), 30f);
			var own = controller.MyCharacter;
			own.ChangeAutoState(Action.AutoBattle.AutoBattle.Type.None);
			ActionServer.ClearReceived();

			// the skill card button: the card's skill (cancellable after 0.2 s) binds the character and goes to the server
			input.Handler.WazaInvoke(Galvezo.Utility.Input.InputType.Card1);
			Assert.True(own.State.IsMoveBinding);
			World.Run(() => ActionServer.ReceivedMessageIds.Contains(-2093272351), 5f);	// PlayerWaza
			World.Run(() => ((Galvezo.Character.Avatar.OwnController)own.Controller).IsWazaInvokable(own.CurrentNumber.Value, PlayerSkillType.Special), 5f);
			Assert.True(own.State.IsMoveBinding);

			// the main button while the card's skill may still be cancelled: the cancel goes to the server before the new waza
			input.Handler.WazaInvoke(Galvezo.Utility.Input.InputType.Waza);
			World.Run(() => ActionServer.ReceivedMessageIds.Count(id => id == -2093272351) == 2, 5f);
			Assert.Equal(new[] { -2093272351, 1409533500, -2093272351 }, ActionServer.ReceivedMessageIds);	// PlayerWaza, SkillCancelRequest, PlayerWaza
			// the special skill's cut-in (its bundles loaded with the character's resources): background, character and letters on the canvas
			var canvas = GameObject.Find("ActionCanvas").transform;
			World.Run(() => canvas.GetComponentsInChildren<Spine.Unity.SkeletonGraphic>().Length == 3, 5f);
			Assert.Empty(World.Problems);
			World.Run(() => !own.State.IsMoveBinding, 5f);

			// a stun the server activates binds the character for its 0.5 s
			ActionServer.Send(-296949535, new object[] { "1001", "chr_1", "enchant_1", "Enchant_Skill_Stun", false, (int)EnchantCategory.Stun, 0L });	// ActivateEnchant
			World.Run(() => own.State.IsWazaBinding, 5f);
			var stunned = Time.time;
			World.Run(() => !own.State.IsWazaBinding, 5f);
			Assert.InRange(Time.time - stunned, 0.4f, 0.7f);

			// a blow with a down moves the character 3 m back and tells the server when it starts and ends
			ActionServer.ClearReceived();
			var vector = new Func<float, object[]>(z => new object[] { 0f, 0f, z });
			ActionServer.Send(-2132896543, new object[] { "1001", vector(0f), vector(-3f), 0f, 300L, 0L, (int)BlowType.Linear, true, 300L, false });	// SyncBlow
			World.Run(() => ActionServer.ReceivedMessageIds.Contains(1086246252), 5f);	// BlowFinishedByClient
			Assert.Equal(1232316914, ActionServer.ReceivedMessageIds[0]);	// BlowStartedByClient
			Assert.Equal(-3f, own.Controller.transform.position.z, 1);

			// the current character's down: it lies where the server says and the next one comes in
			ActionServer.Send(826422774, new object[] { "1001", "chr_1", "chr_2", vector(2f), 90f, false });	// PlayerCharacterDown
			World.Run(() => ActionServer.ReceivedMessageIds.Contains(1386624256), 5f);	// CompleteAutoCharacterChanging
			Assert.Equal(new Vector3(0f, 0f, 2f), own.Controller.transform.position);
			Assert.True(own.CharacterDeck.Characters[0].State.IsDown.Value);
			Assert.Equal(1, own.CurrentNumber.Value);
		}

		[Fact]
		public void AWazaWhoseSkillListsDefenseUpPutsItOnTheOwnCharacterForItsTime()
		{
			// the host's person from the start through the lobby's quest select to the battle quest's start
			World.RunToScene("Action", 90f, QuestId);
			var controller = Object.FindObjectOfType<Action.Controller>();
			var input = Action.Input.ActionInputManager.Instance;
			World.Run(() => controller.EnemyCharacters.Count > 0 && input.Handler.ButtonEnable(Galvezo.Utility.Input.InputType.Attack), 30f);
			controller.MyCharacter.ChangeAutoState(Action.AutoBattle.AutoBattle.Type.None);
			var activated = new List<ActivateEnchant>();
			Session.Instance.Receiver.OnRecvActivateEnchant += activated.Add;

			// the skill card's waza (Skill_Gon_5010_100 lists Enchant_Skill_DefenseUp): the server puts it on the own character
			input.Handler.WazaInvoke(Galvezo.Utility.Input.InputType.Card1);
			World.Run(() => activated.Count == 1, 5f);
			var started = Time.time;
			Assert.Equal("1001 chr_1 Enchant_Skill_DefenseUp", activated[0].id + " " + activated[0].characterId.Value + " " + activated[0].enchantID.Value);
			var enchants = Scenes.Get<Galvezo.Scene.Action.BattleController>(controller, "battleController").Broadcaster.EnchantBroadcasterList;
			Galvezo.Battle.Broadcaster broadcaster;
			Assert.True(enchants.TryGetValue(activated[0].enchantInstanceID, out broadcaster));
			World.Run(() => GameObject.Find("fx_buff_def_00") != null, 5f);	// its effect, on the character

			// its 5 s over, the server inactivates it: the effect is gone, and the enchant with it
			World.Run(() => !enchants.TryGetValue(activated[0].enchantInstanceID, out broadcaster), 10f);
			Assert.InRange(Time.time - started, 4.5f, 6f);
			Assert.Null(GameObject.Find("fx_buff_def_00"));
			Assert.Equal(1, controller.EnemyCharacters.Count);	// a waza leaves the enemy standing; a normal attack kills it
			Assert.Empty(World.Problems);
		}

		[Fact]
		public void AutoBattleGoesToTheEnemyAndAttacksThroughTheInputPath()
		{
			var controller = StartQuest();
			World.Run(() => controller.EnemyCharacters.Count > 0, 30f);
			var own = controller.MyCharacter;
			Assert.Equal(Action.AutoBattle.AutoBattle.Type.NoUseSkill, own.AutoBattleType.Value);	// a fresh install's auto mode

			// the enemy at (0,0,5) is the target: the character runs at it (Moving to the server) until it is in reach, then attacks
			World.Run(() => ActionServer.ReceivedMessageIds.Any(id => id == -1929432351 || id == -2093272351), 20f);	// PlayerAttack, PlayerWaza
			var sent = ActionServer.ReceivedMessageIds.SkipWhile(id => id != 1437815757).ToList();	// after LoadCompleteNotification
			Assert.Equal(-1929432351, sent.Last());
			Assert.Contains(-2144026399, sent);	// Moving
			var position = own.Controller.transform.position;
			Assert.InRange(position.z, 1f, 4f);
			Assert.Equal(0f, position.x, 2);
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
