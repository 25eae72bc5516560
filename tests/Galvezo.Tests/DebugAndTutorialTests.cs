using System;
using System.Collections.Generic;
using Galvezo.DebugCommand;
using Galvezo.Host;
using Galvezo.Models.Tutorial;
using Galvezo.Network.ActionServer;
using Galvezo.Network.Rpc;
using Galvezo.Server;
using Galvezo.Tutorial.Counter;
using Galvezo.Tutorial.UI.Telop;
using Galvezo.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using ActionMsg = SolteRex.Action;
using Object = UnityEngine.Object;

namespace Galvezo.Tests
{
	public class DebugAndTutorialTests
	{
		// A debug panel as its prefab is laid out: its references filled, with the child named "Button" that runs the command.
		static T CommandBox<T>() where T : DebugCommandBase
		{
			// A RectTransform because the panel is a UI object.
			var go = new GameObject(typeof(T).Name, typeof(RectTransform));
			// Inactive, so the component's Awake waits until its references are filled.
			go.SetActive(false);
			var box = go.AddComponent<T>();
			Placeholders.Fill(box, 0);
			var input = Scenes.Get<UnityEngine.UI.InputField>(box, "inputField");
			// The input field needs a placeholder Text under a child named "Placeholder", as in
			// the prefab.
			input.placeholder = Placeholders.Path(input.transform, "Placeholder").gameObject.AddComponent<UnityEngine.UI.Text>();
			Placeholders.Path(go.transform, "Button").gameObject.AddComponent<UnityEngine.UI.Button>();
			// Activation runs the panel's Awake and OnEnable with everything in place.
			go.SetActive(true);
			return box;
		}

		static void Run(DebugCommandBase box, string description, string input)
		{
			// Chooses the command by its option text, fills the input, then invokes the button's
			// onClick directly instead of going through pointer events.
			var dropdown = Scenes.Get<UnityEngine.UI.Dropdown>(box, "functionDropdown");
			dropdown.value = dropdown.options.FindIndex(o => o.text == description);
			Scenes.Get<UnityEngine.UI.InputField>(box, "inputField").text = input;
			box.transform.Find("Button").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		}

		static string Log(DebugCommandBase box)
		{
			// The panel writes its outcome here as the input, " => ", then the result message.
			return Scenes.Get<UnityEngine.UI.Text>(box, "logText").text;
		}

		[Fact]
		public void DebugCommandBoxSendsItsDebugRequestThroughTheApi()
		{
			World.Start();
			var box = CommandBox<DebugCommandBox>();

			// A level change of 5 ends with the completion message and a level request of 5.
			Run(box, "レベル変更", "5");
			World.Run(() => Log(box).EndsWith("送信が完了しました！"));
			Assert.Equal("5 => 送信が完了しました！", Log(box));
			Assert.Equal(5, ((DebugChangeLevelRequest)ApiServer.LastRequest("/debug_change_level")).Level);

			// Manual: the command name from the input, full-width digits read as numbers.
			Run(box, "マニュアル", "SetExp ７");
			World.Run(() => Log(box).EndsWith("送信が完了しました！"));
			// The full-width seven reaches the exp request as 7.
			Assert.Equal(7, ((DebugChangeExpRequest)ApiServer.LastRequest("/debug_change_exp")).Exp);

			// A bad number is refused before any request; a refused request shows its error.
			Run(box, "レベル変更", "many");
			// A refused input sends nothing, so there is no request to wait for; a fixed ten
			// frames stand in for the wait.
			Engine.RunFrames(10);
			Assert.Equal("入力が不正です！", Log(box));
			// The last level request is still the earlier 5, so the bad input sent no request.
			Assert.Equal(5, ((DebugChangeLevelRequest)ApiServer.LastRequest("/debug_change_level")).Level);
			// The next request on that path fails with "over_limit", and the panel shows that
			// error's message in its log.
			ApiServer.FailNext("/debug_create_skill_cards", "over_limit");
			Run(box, "スキルカード個別獲得", "Card_Gon_001 3");
			World.Run(() => Log(box).EndsWith("上限を超えました。"));
			Assert.Equal("Card_Gon_001 3 => カードの所有枚数上限を超えました。", Log(box));
		}

		// The action debug window as its prefab is laid out: each item prefab with its "Label".
		static ActionDebugWindow ActionDebugWindowPrefab()
		{
			var go = new GameObject("ActionDebugWindow", typeof(RectTransform));
			go.SetActive(false);
			var window = go.AddComponent<ActionDebugWindow>();
			Placeholders.Fill(window, 0);
			foreach (var name in new[] { "buttonPrefab", "togglePrefab", "sliderPrefab", "stepperPrefab" })
				Placeholders.Path(Scenes.Get<Component>(window, name).transform, "Label").gameObject.AddComponent<SyncText>();
			go.SetActive(true);
			return window;
		}

		static T Item<T>(DebugWindow window, string description) where T : Component
		{
			// Scans the scroll content's children for the one whose Label text matches; children
			// without a Label are skipped, and null means no match.
			foreach (Transform item in Scenes.Get<UnityEngine.UI.ScrollRect>(window, "scrollRect").content)
			{
				var label = item.Find("Label");
				if (label != null && label.GetComponent<SyncText>().text == description) return item.GetComponent<T>();
			}
			return null;
		}

		static Session ConnectToActionServer()
		{
			new Galvezo.DebugCommand.Requester().CleanUp();
			// Opens a session to the host and action endpoints from the settings; the caller must
			// disconnect it.
			var session = new Session(StandIns.Settings.Host, StandIns.Settings.Action);
			ActionMsg.LoginResult login = null;
			// Subscribed before the login is sent, so the result cannot be missed.
			session.Receiver.OnRecvLoginResult += r => login = r;
			World.Run(() => session.IsConnected);
			session.Sender.SendLoginRequest(new ActionMsg.LoginRequest { playerID = ApiAnswers.PlayerId.ToString(), authToken = ApiAnswers.StageToken });
			World.Run(() => login != null);
			Assert.True(login.success);
			return session;
		}

		[Fact]
		public void ActionDebugCommandGoesOverTheActionSessionAndItsReplyIsAccepted()
		{
			World.Start();
			Scenes.BuildPersistent();
			var session = ConnectToActionServer();
			try
			{
				var replies = new List<ActionMsg.ReplyDebugCommand>();
				// Collects debug command replies, and the Unity log handler below captures logged
				// messages to check for the acceptance line.
				session.Receiver.OnRecvReplyDebugCommand += replies.Add;
				var logs = new List<string>();
				Application.LogCallback onLog = (message, stack, type) => logs.Add(message);
				Application.logMessageReceived += onLog;
				var window = ActionDebugWindowPrefab();

				// The toggle is found by its label and clicked through its pointer handler, as a
				// tap would.
				var hp = Item<UnityEngine.UI.Toggle>(window, "HP自動回復");
				((IPointerClickHandler)hp).OnPointerClick(new PointerEventData(EventSystem.current));
				World.Run(() => replies.Count == 1);
				// The log handler is removed once the reply is in, so later tests' logs are not
				// collected.
				Application.logMessageReceived -= onLog;

				Assert.True(hp.isOn);
				Assert.Contains(-1931655455, ActionServer.ReceivedMessageIds);
				Assert.True(replies[0].result);
				Assert.Equal("infiniteHp", replies[0].commandName);
				Assert.Contains("Command accepted!", logs);
			}
			finally
			{
				// The session is disconnected even when an assertion fails, so no connection
				// outlives the test.
				session.Disconnect();
			}
		}

		// A new player as a person starts anew: a new device, server select with "reset the character" on, then the run's person
		// plays the tutorial through to the normal lobby after the first quest.
		[Fact]
		public void ANewPlayerPlaysTheTutorialThroughToTheNormalLobby()
		{
			World.Start();
			// Taps is reset before and in the finally block, so the new-player flag does not carry
			// into other tests.
			Taps.Reset();
			Taps.NewPlayer = true;
			try
			{
				World.OnANewDevice(() =>
				{
					Build.FreshInstall();
					Program.Boot(true);
					// Each poll of the wait takes one scripted tutorial step until the script
					// reports it is done, with 300 as the wait's limit.
					World.Run(() => { Taps.Step(); return Taps.Done; }, 300f);

					var player = Models.Player.Player.Instance;
					Assert.Equal(new[]
					{
						TutorialProgress.Started, TutorialProgress.FirstSkitFinished, TutorialProgress.TutorialBattleFinished, TutorialProgress.SecondSkitFinished,
						TutorialProgress.GashaCasted, TutorialProgress.TeamUpdateFinished, TutorialProgress.Finished,
					}, ApiAnswers.TutorialCheckpoints(player.PlayerID));
					Assert.Equal(TutorialProgress.Finished, TutorialSettingHoler.GetLatestCheckPoint());
					Assert.False(player.IsTutorial);
					// The name entered during the tutorial was both sent to the API and applied to
					// the player.
					Assert.Equal(TutorialTaps.PlayerName, ((ChangeAccountNameRequest)ApiServer.LastRequest("/change_account_name")).Name);
					Assert.Equal(TutorialTaps.PlayerName, player.PlayerName.Value);
					// The last stage joined is the quest played after the tutorial.
					Assert.Equal("Quest_Sto_N_002_B_001", ((JoinStageRequest)ApiServer.LastRequest("/join_stage")).QuestId);
					Assert.NotNull(Object.FindObjectOfType<HeaderMenu>());	// shown once the tutorial is over
					Assert.Empty(World.Problems);
				});
			}
			finally
			{
				Taps.Reset();
			}
		}

		// The counter tutorial as the stage lays it out: the foreground canvas, the description with its "ButtonOn", the telop with its messages.
		static CounterTutorialController CounterTutorial(Sprite sprite)
		{
			var go = new GameObject("CounterTutorial", typeof(RectTransform));
			go.SetActive(false);
			var tutorial = go.AddComponent<CounterTutorialController>();
			Placeholders.Fill(tutorial, 0);
			// The description prefab needs its "ButtonOn" button, which the test taps to move on
			// to the telop.
			Placeholders.Path(Scenes.Get<GameObject>(tutorial, "counterTutorialDescriptionPrefab").transform, "ButtonOn").gameObject.AddComponent<UnityEngine.UI.Button>();
			// One telop message of the counter tutorial type with the given sprite, so the test
			// can tell which image the telop shows.
			Scenes.Get<List<TelopMessage>>(Scenes.Get<TutorialTelop>(tutorial, "telop"), "messages").Add(new TelopMessage { type = TelopMessageType.CounterTutorial, messageSprite = sprite });
			go.SetActive(true);
			return tutorial;
		}

		[Fact]
		public void CounterTutorialDescribesTheCounterAfterTheSpawnedEnemyIsPresentedThenShowsItsTelop()
		{
			World.Start();
			Scenes.BuildPersistent();
			// A camera controller, so the test can switch its presentation camera on and off.
			var camera = Placeholders.Create<Galvezo.Camera.CameraController>("Main Camera");
			var session = ConnectToActionServer();
			try
			{
				var sprite = new Sprite();
				var tutorial = CounterTutorial(sprite);
				var canvas = Scenes.Get<Canvas>(tutorial, "foregroundCanvas").transform;
				var telop = Scenes.Get<TutorialTelop>(tutorial, "telop");
				bool spawned = false;
				session.Receiver.OnRecvEnemySpawned += _ => spawned = true;
				// Entering the stage and then sending load-complete leads the action server to
				// spawn the enemy, which the handler above records.
				tutorial.EnterCounterTutorialStage(null);
				session.Sender.SendLoadCompleteNotification();
				World.Run(() => spawned);

				// The spawned enemy's presentation: the presentation camera on, then off.
				camera.Presentation.enabled = true;
				Engine.RunFrames(2);
				// While the presentation camera is on, no description is shown yet.
				Assert.Equal(0, canvas.childCount);
				camera.Presentation.enabled = false;
				// After the presentation ends, one description appears, and the test waits until
				// its y scale is 1.
				World.Run(() => canvas.childCount == 1 && canvas.GetChild(0).localScale.y == 1f);
				// The telop stays unused while the description is up.
				Assert.False(telop.InUse);
				// A further 0.3 passes before the tap.
				SkitTests.Wait(0.3f);

				// Tapping "ButtonOn" removes the description and starts the telop with the message
				// sprite added above.
				Taps.Click(canvas.GetChild(0).Find("ButtonOn").GetComponent<UnityEngine.UI.Button>());
				World.Run(() => telop.InUse);
				Assert.Equal(0, canvas.childCount);
				Assert.Equal(sprite, Scenes.Get<UnityEngine.UI.Image>(telop, "message").sprite);
			}
			finally
			{
				session.Disconnect();
			}
		}
	}
}
