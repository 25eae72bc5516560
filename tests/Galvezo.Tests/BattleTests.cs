using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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

		/// <summary>Window prefabs of the Action scene's "ActionPrefabHolder".</summary>
		static readonly Dictionary<WindowType, Type> ActionWindows = new Dictionary<WindowType, Type>
		{
			{ WindowType.BattleUI, typeof(Galvezo.UI.Battle.BattleUI) },
			{ WindowType.BattleInformation, typeof(Galvezo.UI.Battle.BattleInformation) },
			{ WindowType.BattleSkit, typeof(Galvezo.UI.Skit.Battle.BattleSkit) },
			{ WindowType.Result, typeof(Galvezo.UI.Result.ResultWindow) },
			{ WindowType.ResultVictoryDirection, typeof(Galvezo.UI.Result.VictoryDirectionWindow) },
			{ WindowType.PvPReady, typeof(Galvezo.UI.Battle.PvPReady) },
		};

		/// <summary>The Action scene: the camera, the input manager, the world-space UI, the direction UI, the input presenter,
		/// the "ActionPrefabHolder" and Scene.Action.Controller with its player generator prefab.</summary>
		static void BuildAction()
		{
			Scenes.BuildPersistent();
			var holder = new GameObject("ActionPrefabHolder").AddComponent<PrefabHolder>();
			Scenes.AddPrefabs(holder, ActionWindows);
			var information = holder.prefabs.First(p => p.key == WindowType.BattleInformation.ToString()).prefab;
			var dropCount = Placeholders.Path(Scenes.Get<Transform>(information, "dropCountRoot"), "label_BoxNum");
			Placeholders.Fill(dropCount.gameObject.AddComponent<SyncText>(), 0);
			var done = new HashSet<GameObject>();
			foreach (var prefab in holder.prefabs) Complete(prefab.prefab.gameObject, true, done);
			var camera = new GameObject("Main Camera");
			camera.SetActive(false);
			camera.tag = "MainCamera";
			camera.AddComponent<UnityEngine.Camera>();
			camera.AddComponent<Galvezo.Camera.CameraController>();
			Complete(camera, false, done);
			camera.SetActive(true);
			Scenes.BuildInput<Action.Input.ActionInputManager>("InputManager");
			var go = new GameObject("ActionController");
			go.SetActive(false);
			var controller = go.AddComponent<Action.Controller>();
			var players = Placeholders.Prefab<Action.Character.PlayerGenerator>("PlayerGenerator");
			Scenes.Set(players, "playerPrefab", Placeholders.PrefabObject("Player", "OverheadUIOrigin"));
			Scenes.Set(controller, "playerGeneratorPrefab", players);
			Placeholders.Fill(controller, 0);
			Complete(go, false, done);
			go.SetActive(true);
		}

		/// <summary>Components the code gets from a serialized part's object (type, field, component on the part).</summary>
		static readonly Tuple<Type, string, Type>[] Beside =
		{
			Tuple.Create(typeof(Galvezo.UI.Battle.BattleUI), "autoButton", typeof(MultiSpriteImage)),
			Tuple.Create(typeof(Action.BattleUI.PlayerAroundInformation), "gauge", typeof(CanvasGroup)),
			Tuple.Create(typeof(Galvezo.UI.Result.VictoryDirectionWindow), "backAnimation", typeof(Galvezo.UI.Button)),
			Tuple.Create(typeof(Galvezo.UI.Result.VictoryDirectionWindow), "cameraPrefab", typeof(UnityEngine.Camera)),
		};

		/// <summary>What blank placeholders leave out of a scene object or prefab (built inactive, so Awake sees it whole): the
		/// references deeper than the placeholders go, a button's image, serialized structs of UI parts (a label pair), the rows of button
		/// arrays (three, as the battle UI lays them out), and the same for the prefabs it holds.</summary>
		static void Complete(GameObject root, bool prefab, HashSet<GameObject> done)
		{
			if (!done.Add(root)) return;
			var active = root.activeSelf;
			root.SetActive(false);
			var held = new List<GameObject>();
			for (var pass = 0; pass < 4; pass++)
				foreach (var part in root.GetComponentsInChildren<MonoBehaviour>(true))
				{
					Placeholders.Fill(part, 2);
					foreach (var beside in Beside.Where(b => b.Item1 == part.GetType()))
					{
						var reference = Scenes.Get<Object>(part, beside.Item2);
						var holder = reference is GameObject ? (GameObject)reference : ((Component)reference).gameObject;
						if (holder.GetComponent(beside.Item3) == null) holder.AddComponent(beside.Item3);
					}
					for (var t = part.GetType(); t != null && t.Namespace != null && t.Namespace.StartsWith("Galvezo"); t = t.BaseType)
						foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
							var value = f.GetValue(part);
							var element = f.FieldType.GetElementType();
							if (f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 && value is Component && (Component)value)
								held.Add(((Component)value).gameObject);
							else if (f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 && value is GameObject && (GameObject)value)
								held.Add((GameObject)value);
							else if (f.FieldType.IsArray && typeof(Component).IsAssignableFrom(element) && !element.IsAbstract && ((Array)value).Length == 0)
							{
								var rows = Array.CreateInstance(element, 3);
								for (var i = 0; i < rows.Length; i++) rows.SetValue(Part(part.transform, f.Name + i, element), i);
								f.SetValue(part, rows);
							}
							else if (f.FieldType.IsValueType && !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType.IsDefined(typeof(SerializableAttribute), false))
							{
								foreach (var inner in f.FieldType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
									if (typeof(Component).IsAssignableFrom(inner.FieldType) && inner.GetValue(value) == null)
										inner.SetValue(value, Part(part.transform, f.Name + "." + inner.Name, inner.FieldType));
								f.SetValue(part, value);
							}
						}
				}
			foreach (var selectable in root.GetComponentsInChildren<UnityEngine.UI.Selectable>(true))
				if (selectable.targetGraphic == null) selectable.targetGraphic = selectable.GetComponent<UnityEngine.UI.Image>() ?? selectable.gameObject.AddComponent<UnityEngine.UI.Image>();
			if (prefab) Engine.RegisterResource("__prefabs/" + root.name + "/" + Guid.NewGuid().ToString("N"), root);
			root.SetActive(active);
			foreach (var other in held) Complete(other, true, done);
		}

		static Component Part(Transform parent, string name, Type type)
		{
			var go = new GameObject(name);
			go.AddComponent<RectTransform>();
			go.transform.SetParent(parent, false);
			var component = go.GetComponent(type) ?? go.AddComponent(type);
			Placeholders.Fill(component, 1);
			return component;
		}

		/// <summary>From the start through the title to the lobby, then the quest started as the lobby starts it. The Fader's
		/// mask textures (empty in the host's placeholder) are given, as the result's fade uses them.</summary>
		static Action.Controller StartQuest()
		{
			World.Start();
			Taps.Reset();
			Build.FreshInstall();
			Program.Boot();
			Engine.SceneBuilder = name =>
			{
				if (name == "Action") BuildAction();
				else Scenes.Build(name);
			};
			foreach (var fade in Fader.Instance.GetComponentsInChildren<FadeImage>(true))
				Scenes.Set(fade, "maskTextures", new Texture[] { new Texture2D(), new Texture2D() });	// FadeMask.Horizontal, Spherical
			Assert.True(Program.RunUntilScene("Lobby", 60f), "no lobby");
			var lobby = Object.FindObjectOfType<Galvezo.Scene.Lobby.Controller>();
			World.Run(() => { Taps.Step(); return lobby.MyPlayer != null; });
			ActionServer.ClearReceived();
			lobby.LoadActionScene(new QuestID(QuestId));
			Assert.True(Program.RunUntilScene("Action", 20f), "no action scene");
			return Object.FindObjectOfType<Action.Controller>();
		}

		/// <summary>A short tap on the battle field: the press and release gestures recognized in one frame.</summary>
		static void Tap()
		{
			var gestures = Action.Input.ActionInputManager.Instance.transform.Find("TouchManager/GestureInput");
			foreach (var gesture in new TouchScript.Gestures.Gesture[] { gestures.GetComponent<TouchScript.Gestures.PressGesture>(), gestures.GetComponent<TouchScript.Gestures.ReleaseGesture>() })
			{
				gesture.INTERNAL_SetState(TouchScript.Gestures.Gesture.GestureState.Possible);
				gesture.INTERNAL_SetState(TouchScript.Gestures.Gesture.GestureState.Recognized);
			}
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
			Tap();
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
			Engine.SceneBuilder = name => Scenes.AddPrefabs(new GameObject(name + "PrefabHolder").AddComponent<PrefabHolder>(), ActionWindows);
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
