/*
 * Runs the networked action scene from connection through quest result. Start reconnects chat and
 * gets the action server's address, port and login token, either from values left in the
 * scene-shared store or from a join-stage request. It then connects to the action server, loads
 * action data and sends the login request. A successful login result subscribes the session
 * handlers, builds the per-quest controllers, loads the stage resources and map scene, and asks
 * the server for the player's own character. Other players are added as they arrive, and quest
 * start waits for both the fade-in and the server notification. Dispose unhooks events, disposes
 * characters and controllers, and trims the loaders' caches.
 */
namespace Galvezo.Scene.Action
{
	using Galvezo.Asset;
	using Galvezo.Camera;
	using Galvezo.Chat;
	using Galvezo.Character.Effect;
	using Galvezo.Character.Player;
	using Galvezo.Environment;
	using Galvezo.Map;
	using Galvezo.Models.Player;
	using Galvezo.Network.ActionServer;
	using Galvezo.Network.Rpc;
	using Galvezo.Scene.Action.AutoBattle;
	using Galvezo.Scene.Action.Character;
	using Galvezo.Scene.Action.DirectionUI;
	using Galvezo.Scene.Action.Input;
	using Galvezo.Scene.Action.BattleUI;
	using Galvezo.Sound;
	using Galvezo.UI;
	using Galvezo.UI.Battle;
	using Galvezo.Utility;
	using SolteRex;
	using SolteRex.Action;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using UniRx;
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using Player = Galvezo.Models.Player.Player;
	using Chat = Galvezo.Chat;

	public class Controller : SceneController
	{
		// Prefab Region
		[SerializeField]
		private PlayerGenerator playerGeneratorPrefab;
		[SerializeField]
		private DirectionUIParent directionUI;
		[SerializeField]
		private InputPresenter inputPresenter;
		[SerializeField]
		private ActionWorldSpaceUIGenerator worldSpaceUI;

		// Region
		private readonly Dictionary<PlayerID, PlayerCharacter> characters = new Dictionary<PlayerID, PlayerCharacter>();
		private PlayerGenerator PlayerGenerator { get; set; }
		public ActionWorldSpaceUIGenerator WorldSpaceUI { get { return worldSpaceUI; } }
		/// <summary>
		/// Stays null until the own player's resources finish loading in OnRecvMyCharacter.
		/// DeactivateControllers sets it back to null.
		/// </summary>
		private PlayerCharacter myCharacter;
		/// <summary>
		/// Assigned when the action server connection emits, and set to null in
		/// DeactivateControllers. Methods that read it must run after the connection and before
		/// deactivation.
		/// </summary>
		private Session session;
		private EnemyConnection enemyConnection;
		private BattleController battleController;
		private AutoBattleController AutoBattleController;
		private MapObjectController mapObjectController;
		private ResultController resultController;
		private Galvezo.UI.Battle.BattleUI battleUi;
		/// <summary>
		/// Together with catchedQuestStartNotification, this forms a two-way handshake. Whichever
		/// of the fade-in end or the quest-start notification arrives second runs
		/// QuestStartProcesss. If the notification comes first, the fade callback runs it; if the
		/// fade ends first, the notification handler runs it.
		/// </summary>
		private bool IsEndQuestStartFade;
		private bool catchedQuestStartNotification;
		private StageResource stageResource;
		/// <summary>
		/// Set from the login result. UnregisterActionServerSession reads it to decide whether the
		/// full set of session handlers was ever added and must be removed.
		/// </summary>
		private bool loggedIn;
		/// <summary>
		/// Becomes true only at the end of InitializeOwnCharater. The map object controller gets a
		/// read-only view of it, and a quest result that arrives while it is still false is handled
		/// as a failed login.
		/// </summary>
		private BoolReactiveProperty isInitializedOwnCharacter;
		/// <summary>
		/// Collects subscriptions and the per-quest controllers so that Dispose can release them
		/// all in one step.
		/// </summary>
		private CompositeDisposable disposables = new CompositeDisposable();

		public PlayerCharacter MyCharacter { get { return myCharacter; } }
		public Dictionary<PlayerID, PlayerCharacter> Characters { get { return characters; } }
		/// <summary>
		/// Returns a new empty dictionary while there is no enemy connection, so callers can
		/// iterate it before login or after deactivation. Anything added to that fallback
		/// dictionary is discarded.
		/// </summary>
		public Dictionary<string, EnemyCharacter> EnemyCharacters { get { return (enemyConnection == null) ? new Dictionary<string, EnemyCharacter>() : enemyConnection.EnemyCharacters; } }
		public Galvezo.UI.Battle.BattleUI BattleUI { get { return battleUi; } }

		// Methods
		private void Awake()
		{
			// Attaches the progress bar in Awake so it is ready before Start's loading chain
			// begins adding percentages.
			Fader.Instance.SetProgressBarView(this.progressBarProcessor);

			// Created here so that it exists before ActivateControllers hands a read-only view of
			// it to the map object controller.
			this.isInitializedOwnCharacter = new BoolReactiveProperty(false);

			// The generator is instantiated from the prefab and parented under this object, so it
			// belongs to the scene controller's hierarchy.
			this.PlayerGenerator = Instantiate(this.playerGeneratorPrefab);
			this.PlayerGenerator.transform.SetParent(this.transform);

			// Paired with Shadows.Destroy in OnDestroy.
			Shadows.Initialize();
		}

		private void OnDestroy()
		{
			Shadows.Destroy();
		}

		private void OnOpenWindow(Window window)
		{
			// Hooked to the UI controller's window-open event in ActivateControllers. Each window
			// opened while the scene is active receives this controller.
			window.SetSceneController(this);
		}

		private void Start()
		{
			SceneShared shared = SceneShared.Instance;
			// The direct-connect path runs only when all three keys are present; otherwise the
			// join-stage path runs.
			if (shared.HasKey(SceneSharedKey.RealTimeServerAuthToken) && shared.HasKey(SceneSharedKey.RealTimeServerAdress) && shared.HasKey(SceneSharedKey.RealTimeServerPort))
			{
				string authToken = shared.Get<string>(SceneSharedKey.RealTimeServerAuthToken);
				string serverAdress = shared.Get<string>(SceneSharedKey.RealTimeServerAdress);
				int serverPort = shared.Get<int>(SceneSharedKey.RealTimeServerPort);

				// Each ContinueWith step starts only after the previous one emits.
				// ObserveOnMainThread moves the later steps onto Unity's main thread. The progress
				// here adds 0.1 + 0.1 + 0.1 + 0.2 = 0.5. The login handler adds 0.3 more and the
				// own-character load adds 0.2, for a total of 1.0. If the invite request fails,
				// CatchIgnore ends the stream without a value, so the connect, load and login
				// steps never run.
				Galvezo.Chat.ChatController.Instance
					.Reconnect()
					.Do(_ => this.progressBarProcessor.AddPercentage(0.1f))
					.ContinueWith(_ => this.SendInviteChatAreaPlayer())
					.ObserveOnMainThread()
					.Do(_ => this.progressBarProcessor.AddPercentage(0.1f))
					.ContinueWith(_ => this.ConnectWithActionServer(serverAdress, serverPort))
					.Do(_ => this.progressBarProcessor.AddPercentage(0.1f))
					.ContinueWith(_ => Singleton<Locator>.Instance.LoadForAction())
					.Do(_ => this.progressBarProcessor.AddPercentage(0.2f))
					.Subscribe(_ => { this.SendLoginRequest(authToken); })
					.AddTo(this.gameObject)
					.AddTo(this.disposables);

				// The three values were already copied into locals for the chain. Deleting the
				// keys means a later load of this scene takes the join-stage path.
				shared.DeleteKey(SceneSharedKey.RealTimeServerAuthToken);
				shared.DeleteKey(SceneSharedKey.RealTimeServerAdress);
				shared.DeleteKey(SceneSharedKey.RealTimeServerPort);
			}
			else
			{
				// The join response provides the address, port and login token. Select carries the
				// token through the connect and load steps so that the final Subscribe can log in
				// with it.
				Galvezo.Chat.ChatController.Instance
					.Reconnect()
					.Do(_ => this.progressBarProcessor.AddPercentage(0.1f))
					.ContinueWith(_ => this.SendJoinStageRequest())
					.ObserveOnMainThread()
					.Do(_ => this.progressBarProcessor.AddPercentage(0.1f))
					.ContinueWith(res => this.ConnectWithActionServer(res.response.Stage.IpAddress, res.response.Stage.Port).Select(_ => res.response.StageAuthToken))
					.Do(_ => this.progressBarProcessor.AddPercentage(0.1f))
					.ContinueWith(authToken => Singleton<Locator>.Instance.LoadForAction().Select(_ => authToken))
					.Do(_ => this.progressBarProcessor.AddPercentage(0.2f))
					.Subscribe(authToken => { this.SendLoginRequest(authToken); })
					.AddTo(this.gameObject)
					.AddTo(this.disposables);
			}
		}

		private IObservable<InviteChatAreaPlayerResponse> SendInviteChatAreaPlayer()
		{
			// When the error carries the code "stage_not_found", an error dialog is shown and
			// closing it loads the lobby. Any other error also ends the stream, because of
			// CatchIgnore, but shows no dialog here.
			return new InviteChatAreaPlayerRequest()
				.Send()
				.CatchIgnore((Exception ex) =>
				{
					var rex = ex as RpcErrorException;
					if (rex != null && rex.Response.Content.Code == "stage_not_found")
					{
						SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ShowTextErrorDialog(Singleton<Locator>.Instance.Message.GetOrDefault(new MessageId("Msg_Common_4170")), this.LoadLobbyScene);
					}
				});
		}

		private IObservable<JoinStageResponse> SendJoinStageRequest()
		{
			// TryGetValue leaves the defaults in place when a key is missing: no stage instance
			// ID, and false for the private and signboard flags.
			int? stageInstanceId;
			SceneShared.Instance.TryGetValue(SceneSharedKey.SelectingStageInstanceID, out stageInstanceId);

			var privateQuest = false;
			SceneShared.Instance.TryGetValue(SceneSharedKey.PrivateQuest, out privateQuest);

			var usedSignboard = false;
			SceneShared.Instance.TryGetValue(SceneSharedKey.UsedSignboard, out usedSignboard);

			// The saved team index is kept within 0 to 4. For example, a saved value of 7 or -1
			// becomes 0.
			int teamIndex = ClientSaveData.GetInt(ClientSaveDataKey.UseTeamIndex, 0);
			if(teamIndex < 0 || teamIndex >= 5)
			{
				teamIndex = 0;
			}

			var request = new JoinStageRequest
			{
				QuestId = this.GetQuestSettingData().questId.Value,
				StageInstanceId = stageInstanceId,
				Private = privateQuest,
				UsedSignboard = usedSignboard,
				TeamIndex = teamIndex
			};

			return request.Send()
				.CatchIgnore((Exception ex) =>
				{
					var rex = ex as RpcErrorException;
					if (rex != null)
					{
						string text = string.Empty;
						// Only the three listed codes select a message. Any other code leaves the
						// text empty, yet the dialog is still shown and its close still loads the
						// lobby.
						switch (rex.Response.Content.Code)
						{
						case "full_house":
							text = Singleton<Locator>.Instance.Message.GetOrDefault(new MessageId("Msg_Common_4160"));
							break;
						case "out_of_schedule":
							text = Singleton<Locator>.Instance.Message.GetOrDefault(new MessageId("Msg_Common_4170"));
							break;
						case "failed":
							text = Singleton<Locator>.Instance.Message.GetOrDefault(new MessageId("Msg_Common_4180"));
							break;
						}

						SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ShowTextErrorDialog(text, this.LoadLobbyScene);
					}
				});
		}

		/// <summary>
		/// If the connection fails, the callback logs out without retrying and goes to the title
		/// scene. On success, the login-result handler is attached before SendLoginRequest runs, so
		/// the reply cannot arrive unhandled.
		/// </summary>
		private IObservable<Unit> ConnectWithActionServer(string ipAddress, int port)
		{
			return ConnectRealTimeServer
				.ConnectToActionServer(ipAddress, port, e => this.OnFailedToConnectToActionServer(false))
				.Select(s =>
				{
					this.session = s;
					this.session.Receiver.OnRecvLoginResult += this.OnRecvLoginResult;
					return Unit.Default;
				});
		}

		/// <summary>
		/// With retrying set, the saved quest key is fetched. If it exists, the clock is
		/// resynchronized and the same quest and stage are reloaded. Without the flag, or without a
		/// saved key, it goes to the title scene.
		/// </summary>
		private void OnFailedToConnectToActionServer(bool retrying)
		{
			this.Logout(LogoutReason.BackToMyPage);
			Darken.Instance.Pop();

			if (retrying)
			{
				var key = new QuestKey();
				if (key.Fetch())
				{
					TimeSynchronizer.SynchronizeAsynchronously();
					this.LoadActionScene(key.QuestId, key.StageInstanceId, key.PrivateQuest, false);
				}
				else
				{
					this.LoadTitleScene();
				}
			}
			else
			{
				this.LoadTitleScene();
			}
		}

		/// <summary>
		/// Handles API and cache server failures raised by the error dialog builder. Both log out
		/// and return to the title scene.
		/// </summary>
		private void OnFailedToConnectToServer()
		{
			this.Logout(LogoutReason.FailedToConnectServer);
			this.LoadTitleScene();
		}

		/// <summary>
		/// Logs out first, then offers a yes/no dialog. "Yes" retries with the saved quest key, the
		/// same way as OnFailedToConnectToActionServer with retrying set. "No", or a missing key,
		/// goes to the title scene.
		/// </summary>
		private void OnExpiredActionServerCommunication()
		{
			this.Logout(LogoutReason.TimeLimit);

			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ShowYesNoErrorDialog(
				new MessageId("Msg_Common_4140"),
				new MessageId("Msg_Common_1060"),
				new MessageId("Msg_Common_1110"),
				b =>
				{
					if (b)
					{
						var key = new QuestKey();
						if (key.Fetch())
						{
							TimeSynchronizer.SynchronizeAsynchronously();
							this.LoadActionScene(key.QuestId, key.StageInstanceId, key.PrivateQuest, false);
						}
						else
						{
							this.LoadTitleScene();
						}
					}
					else
					{
						this.LoadTitleScene();
					}
				}
			);
		}

		/// <summary>
		/// Besides a failed login result, this is also called when the own-character sync reports
		/// NOT_FOUND and when a quest result arrives before the own character exists. Any reason
		/// other than NotFound or EntryTimeOut uses the general message.
		/// </summary>
		private void LoginFailed(LoginResultReason reason)
		{
			this.Logout(LogoutReason.TimeLimit);

			MessageId messageId;
			switch (reason)
			{
			case LoginResultReason.NotFound:
				messageId = new MessageId("Msg_Common_5040");
				break;
			case LoginResultReason.EntryTimeOut:
				messageId = new MessageId("Msg_Common_5050");
				break;
			default:
				messageId = new MessageId("Msg_Common_4150");
				break;
			}

			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ShowTextErrorDialog(messageId, this.LoadTitleScene);
		}

		private void SendLoginRequest(string authToken)
		{
			// With no session, nothing is sent and no login result will follow.
			if (this.session != null)
			{
				var request = new SolteRex.Action.LoginRequest
				{
					playerID = Player.Instance.PlayerID.ToString(),
					authToken = authToken
				};

				this.session.Sender.SendLoginRequest(request);
			}
		}

		private void Update()
		{
			// The battle and auto-battle controllers are not MonoBehaviours, so this Update ticks
			// them each frame. They are null before login and after deactivation.
			ModelLightEmitter.Update();

			if (this.battleController != null)
			{
				this.battleController.Update();
			}

			if (this.AutoBattleController != null)
			{
				this.AutoBattleController.Update();
			}
		}

		public override void Logout(LogoutReason reason)
		{
			// The flag is cleared before the logout request so that the disconnect which follows
			// is not handled as an error.
			if (this.session != null)
			{
				session.TreatingDisconnectAsError = false;
				this.session.Sender.SendLogoutRequest();
			}
		}

		public override void Dispose()
		{
			// Stops the subscriptions and per-quest controllers first, so no callback runs during
			// the teardown below.
			if (this.disposables != null && !this.disposables.IsDisposed)
			{
				this.disposables.Dispose();
			}

			// Restores the normal time scale in case the scene ends during the slow-motion window
			// that FinishQuest opens on a cleared quest.
			Time.timeScale = 1;

			// Must run before DeactivateControllers, which sets the session reference to null.
			this.UnregisterActionServerSession();

			// Characters are disposed before DeactivateControllers sets myCharacter to null, which
			// would otherwise lose the reference.
			if(this.myCharacter != null)
			{
				this.myCharacter.Dispose();
			}

			this.DeactivateControllers();

			foreach (var player in this.characters.Values)
			{
				if(player != null)
				{
					player.Dispose();
				}
			}

			this.characters.Clear();

			// ActionのLocator領域クリア
			Singleton<Locator>.Instance.ClearForAction();

			AnimationLoader.Compress();
			EffectLoader.Compress();
			AvatarLoader.Compress();
			MapObjectLoader.Compress();
			SkillCardMaterialLoader.Compress();
			SkitLoader.Compress();
			SpriteAssetLoader.Compress();
			CutInLoader.Instance.Clear();

			SingletonMonoBehaviour<SoundManager>.Instance.Dispose();

			// Turns the chat toggle back on, since QuestStartProcesss turns it off in the
			// tutorial.
			if (Player.Instance.IsTutorial)
			{
				Chat.ChatController.Instance.Window.Footer.SetActiveChatToggle(true);
			}
		}

		// Methods
		private void RegisterActionServerSession()
		{
			this.session.onExpiredCommunication += this.OnExpiredActionServerCommunication;
			this.session.Receiver.OnRecvLogoutCharacter += this.OnRecvRemoveLogoutCharacter;
			this.session.Receiver.OnRecvSyncMyCharacter += this.OnRecvMyCharacter;
			this.session.Receiver.OnRecvEarlierOtherCharacters += this.OnRecvOtherCharacters;
			this.session.Receiver.OnRecvNewCharacter += this.OnRecvNewCharacter;
			this.session.Receiver.OnRecvQuestFinishNotification += this.OnRecvQuestResult;
			this.session.Receiver.OnRecvSceneTranslationNotification += this.OnRecvSceneTranslationNotification;
			this.session.Receiver.OnRecvQuestStartPerformanceNotification += this.OnRecvQuestStartPerformance;
			this.session.Receiver.OnRecvPlayDirection += this.OnRecvPlayDirection;
			this.session.Receiver.OnRecvChangeBgm += this.OnRecvChangeBgm;
			this.session.Receiver.OnRecvSyncEnemyEmojiStamp += OnRecvSyncEnemyEmojiStamp;
		}

		private void UnregisterActionServerSession()
		{
			if (this.session == null)
			{
				return;
			}

			// The login-result handler is added as soon as a session exists, so it is removed
			// whenever there is one. The other handlers and the disconnect apply only when login
			// succeeded, because that is the only case in which they were added.
			this.session.Receiver.OnRecvLoginResult -= this.OnRecvLoginResult;

			if (!this.loggedIn)
			{
				return;
			}

			this.session.onExpiredCommunication -= this.OnExpiredActionServerCommunication;
			this.session.Receiver.OnRecvLogoutCharacter -= this.OnRecvRemoveLogoutCharacter;
			this.session.Receiver.OnRecvSyncMyCharacter -= this.OnRecvMyCharacter;
			this.session.Receiver.OnRecvEarlierOtherCharacters -= this.OnRecvOtherCharacters;
			this.session.Receiver.OnRecvNewCharacter -= this.OnRecvNewCharacter;
			this.session.Receiver.OnRecvQuestFinishNotification -= this.OnRecvQuestResult;
			this.session.Receiver.OnRecvSceneTranslationNotification -= OnRecvSceneTranslationNotification;
			this.session.Receiver.OnRecvQuestStartPerformanceNotification -= this.OnRecvQuestStartPerformance;
			this.session.Receiver.OnRecvPlayDirection -= this.OnRecvPlayDirection;
			this.session.Receiver.OnRecvChangeBgm -= this.OnRecvChangeBgm;
			this.session.Receiver.OnRecvSyncEnemyEmojiStamp -= OnRecvSyncEnemyEmojiStamp;

			this.session.Disconnect();
		}

		/// <summary>
		/// The order matters here: the battle controller and battle UI must exist before
		/// EnemyConnection, which takes the broadcaster source and the boss status. Each controller
		/// is added to disposables so that Dispose releases it.
		/// </summary>
		private void ActivateControllers(StageResource stageResource)
		{
			// イベント登録
			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.OnBack += this.OnBackKey;
			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.OnOpenWindow += this.OnOpenWindow;
			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ServerErrorDialogBuilder.OnFailedToConnectApiServer += this.OnFailedToConnectToServer;
			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ServerErrorDialogBuilder.OnFailedToConnectCacheServer += this.OnFailedToConnectToServer;
			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ServerErrorDialogBuilder.OnFailedToConnectActionServer += this.OnFailedToConnectToActionServer;

			ChatController.Instance.onRecvMessage += this.OnRecvChatMessage;
			ChatController.Instance.onRecvStamp += this.OnRecvEmojiStamp;
			ChatController.Instance.Window.GoToQuest += this.GoToNextScene;
			ChatController.Instance.Window.Footer.onOpen += this.OnChangeChatState;

			this.battleController = new BattleController(this, this.session);
			this.disposables.Add(this.battleController);

			this.AutoBattleController = new AutoBattleController();
			this.disposables.Add(this.AutoBattleController);

			// UI系の追加
			this.battleUi = SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.AddWindow<Galvezo.UI.Battle.BattleUI>(WindowType.BattleUI, Layer.Back);

			// A logout request from the battle UI stores whether quest selection should open, then
			// goes to the lobby through GoToNextScene with no quest.
			this.battleUi.OnLogoutRequest += (bool openQuestSelect) =>
			{
				SceneShared.Instance.Set(SceneSharedKey.OpenQuestSelect, openQuestSelect);
				this.GoToNextScene(null);
			};

			// Field input stays off under the QuestStart switching type until QuestStartProcesss
			// turns it back on.
			ActionInputManager.Instance.Handler.SetButtonHander(this.battleUi);
			// The auto-battle toggle directly turns the auto-battle controller on or off.
			ActionInputManager.Instance.AutoEnabled
				.Subscribe(e => { this.AutoBattleController.IsActive = e; })
				.AddTo(this.disposables);

			// 入力形態の設定
			ActionInputManager.Instance.EnableAll(SwitchingType.QuestStart, false);

			this.enemyConnection = new EnemyConnection(this.battleController, this.session, this.battleUi.BossStatus, stageResource.Ais);
			this.disposables.Add(this.enemyConnection);

			this.mapObjectController = new MapObjectController(session.Receiver, this.WorldSpaceUI, this.isInitializedOwnCharacter.ToReadOnlyReactiveProperty());
			this.disposables.Add(this.mapObjectController);

			this.resultController = new ResultController(this.session.Receiver, this.GoToNextScene);
			this.disposables.Add(this.resultController);
		}

		/// <summary>
		/// Removes the same handlers that ActivateControllers added, then drops the references so
		/// later calls see null.
		/// </summary>
		private void DeactivateControllers()
		{
			// イベント解除
			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.OnBack -= this.OnBackKey;
			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.OnOpenWindow -= this.OnOpenWindow;
			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ServerErrorDialogBuilder.OnFailedToConnectApiServer -= this.OnFailedToConnectToServer;
			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ServerErrorDialogBuilder.OnFailedToConnectCacheServer -= this.OnFailedToConnectToServer;
			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ServerErrorDialogBuilder.OnFailedToConnectActionServer -= this.OnFailedToConnectToActionServer;

			ChatController.Instance.onRecvMessage -= this.OnRecvChatMessage;
			ChatController.Instance.onRecvStamp -= this.OnRecvEmojiStamp;
			ChatController.Instance.Window.GoToQuest -= this.GoToNextScene;
			ChatController.Instance.Window.Footer.onOpen -= this.OnChangeChatState;

			// 処理クラスの参照解放
			this.battleController = null;
			this.directionUI = null;
			this.PlayerGenerator = null;
			this.myCharacter = null;
			this.session = null;
			this.enemyConnection = null;
			this.mapObjectController = null;
			this.AutoBattleController = null;
		}

		private void OnBackKey(WindowType type)
		{
			// Only the option-window back key is handled, and only once the battle UI exists.
			if (type != WindowType.OptionWindow)
			{
				return;
			}

			if (this.battleUi == null)
			{
				return;
			}

			this.battleUi.OpenOptionWindow();
		}

		private QuestMasterSetting GetQuestSettingData()
		{
			QuestID questId;
			// A missing quest ID only logs an error, and the lookup still runs with the default
			// ID.
			if (!SceneShared.Instance.TryGetValue(SceneSharedKey.SelectingQuestID, out questId))
			{
				UnityEngine.Debug.LogError("クエストIDが設定されないままです！");
			}

			return Singleton<Locator>.Instance.Quest.GetOrDefault(questId);
		}

		private void OnChangeChatState(bool isOpen)
		{
			// Opening the chat window passes false, so action input is suspended while chat is
			// open.
			ActionInputManager.Instance.ChatMode(!isOpen);
		}

		public PlayerCharacter GetPlayerCharacter(PlayerID id)
		{
			// Checks the own character first, then the other players, and returns null if the ID
			// matches neither.
			if (this.myCharacter != null && id == this.myCharacter.PlayerID)
			{
				return this.myCharacter;
			}

			if (this.characters.ContainsKey(id))
			{
				return this.characters[id];
			}

			return null;
		}

		public PlayerCharacter GetPlayerCharacterByCharacterInstanceId(CharacterInstanceId characterInstanceId)
		{
			// Returns null until the own character exists, even if other players are already
			// loaded.
			if (this.myCharacter == null)
			{
				return null;
			}

			// The other players are searched before the own character, so the first party whose
			// deck holds the instance ID is returned.
			var allParty = this.characters.Values.ToList();
			allParty.Add(this.myCharacter);

			foreach (var party in allParty)
			{
				var search = party.CharacterDeck.Characters.Values.FirstOrDefault(x => x.Id == characterInstanceId);
				if (search != null)
				{
					return party;
				}
			}

			return null;
		}

		private void OnRecvLoginResult(LoginResult param)
		{
			// The flag is recorded before the failure check, so a failed login leaves it false and
			// limits what UnregisterActionServerSession removes.
			this.loggedIn = param.success;
			if (!param.success)
			{
				this.LoginFailed(param.reason);
				return;
			}

			// サウンド領域作り
			SoundLoader.LoadCommonData().Subscribe().AddTo(this.gameObject);

			// サーバーとの接続を監視開始
			this.RegisterActionServerSession();

			// StageResource系をデータを解析
			this.stageResource = new StageResourceSerializer().Deserialize(param.resourceListRawJson);
			this.ActivateControllers(this.stageResource);

			QuestMasterSetting questSetting = this.GetQuestSettingData();

			// CharacterのLocator領域作成
			Physics.IgnoreLayerCollision(8, 8);

			// Stage resources are loaded first, then the map scene is made active. Only after that
			// is the enemy connection marked ready and the own character requested. This adds the
			// two 0.15 progress steps of the total.
			Singleton<Locator>.Instance
				.LoadActionStageResource(questSetting, this.stageResource)
				.Do(_ => this.progressBarProcessor.AddPercentage(0.15f))
				.ContinueWith(MapSceneLoader.SetActiveSceneAsync(param.mapName))
				.Do(_ => this.progressBarProcessor.AddPercentage(0.15f))
				.Subscribe(_ =>
				{
					this.enemyConnection.IsReady = true;

					MyCharacter pktMyCharacter = new MyCharacter
					{
						playerID = param.playerID,
					};

					Session.Instance.Sender.SendMyCharacter(pktMyCharacter);

					// ステージオブジェクトと光源を生成
					if (MapSceneLoader.ExistsSetting(param.mapName))
					{
						MapSceneLoader.LoadAndApplyMapSetting(param.mapName, questSetting.stage)
							.AddTo(this)
							.AddTo(this.disposables);
					}

					// 適正の高さに移動
					foreach (KeyValuePair<string, EnemyCharacter> enemyCharacter in this.EnemyCharacters)
					{
						enemyCharacter.Value.Controller.Mover.SnapGround();
					}

					if (this.myCharacter != null)
					{
						this.myCharacter.Controller.Mover.SnapGround();
					}

					foreach (KeyValuePair<PlayerID, PlayerCharacter> character in this.characters)
					{
						character.Value.Controller.Mover.SnapGround();
					}
				})
				.AddTo(this)
				.AddTo(this.disposables);
		}

		private void OnRecvMyCharacter(SyncMyCharacter param)
		{
			// A NOT_FOUND sync is handled as a failed login with the NotFound reason.
			if (param.result == SyncMyCharacterResult.NOT_FOUND)
			{
				this.LoginFailed(LoginResultReason.NotFound);
				return;
			}

			// Questからサウンドと環境音を再生
			QuestMasterSetting questSetting = this.GetQuestSettingData();
			string environmentalSoundName = questSetting.environmentalSound;
			SingletonMonoBehaviour<SoundManager>.Instance.StopBgm();
			// Stops any BGM, then plays the server's current track, so a player who joins
			// mid-quest hears the current track rather than the initial one.
			this.ChangeBgm(param.currentBgm);

			if(!string.IsNullOrEmpty(environmentalSoundName))
			{
				SoundLoader.LoadAsync(SoundLoader.ResourceCategory.Se, environmentalSoundName, SoundPurpose.EnviromentSe)
					.Subscribe(_ =>
					{
						SingletonMonoBehaviour<SoundManager>.Instance.PlayEnviromentSe(environmentalSoundName);
					});
			}

			// Presentationコントローラがアクティブなら、OperableをOffに設定
			CameraPresentation presentationController = CameraController.Instance.Presentation;
			// If a presentation camera is running, field input is also turned off under the
			// PresentationCamera switching type.
			if (presentationController.enabled)
			{
				ActionInputManager.Instance.EnableAll(SwitchingType.PresentationCamera, false);
			}

			var parameter = this.PlayerGenerator.GenerateParameter(param);

			// Generates the own character only after its resources load. The order is: the camera
			// follows it, it is initialized, the server is told loading is complete, and then the
			// fade-in starts with its callback.
			this.PlayerGenerator
				.LoadOwnPlayerResources(parameter.statuses)
				.Do(_ => this.progressBarProcessor.AddPercentage(0.1f))
				.Subscribe(_ =>
				{
					this.myCharacter = PlayerGenerator.GenerateOwn(parameter, battleController.Broadcaster);
					CameraController.Instance.Follow.SetTarget(this.MyCharacter.Controller.transform);
					this.InitializeOwnCharater(param.isImmune);

					this.progressBarProcessor.AddPercentage(0.1f);

					// キャラクター生成 → ローディング完了を送る
					Session.Instance.Sender.SendLoadCompleteNotification();

					// フェードイン開始時間はここで調整
					Fader.Instance.FadeIn(() => {
						// The fade callback's half of the quest-start handshake runs only if the
						// notification has already arrived.
						if (this.catchedQuestStartNotification)
						{
							this.QuestStartProcesss();
						}

						this.IsEndQuestStartFade = true;
					});
				})
				.AddTo(this)
				.AddTo(this.disposables);
		}

		/// <summary>
		/// Depends on the battle UI, map object controller and auto-battle controller created in
		/// ActivateControllers. These exist because this runs after a successful login.
		/// </summary>
		private void InitializeOwnCharater(bool isImmune)
		{
			// 影コントローラに自分のTransformを教える
			Shadows.SetLookAtTarget(this.myCharacter.Controller.transform);

			//　自キャラが敵の場合、カメラの位置と向きと操作方法を反対にする。
			if (this.MyCharacter.Identification == IdentificationFriendOrFoe.PLAYER_ENEMY)
			{
				// A character identified as PLAYER_ENEMY gets an inverted follow camera.
				CameraController.Instance.Follow.Invert();
			}

			this.battleUi.AddOwnPlayer(this.myCharacter);

			// 入力系
			inputPresenter.Initilized(this.myCharacter);
			battleUi.RegisterWazaInvoker(inputPresenter.Waza.Invoke);

			this.AutoBattleController.AddOwnCharacter(new AutoBattle.AutoBattle(this, mapObjectController, this.myCharacter, inputPresenter));

			mapObjectController.MyCharacter = this.myCharacter;

			//  IsImmuneをキャラクターのステートにセット
			this.myCharacter.State.SetImmuneValue(isImmune);

			//  ワールド上の自キャラクター情報ウィンドウ(HP/SPバーなど)を生成
			this.WorldSpaceUI.GenerateOwnPlayerInformation(this.myCharacter);

			//  演出系ロジック準備
			directionUI.SetDyingDirection(this.myCharacter);

			// The arrays are rebuilt on each search, so players and obstacles that appear later
			// are included.
			this.myCharacter.SearchNearestTarget = (waza, t, angle) => TargetSearcher.SearchNearestTarget(waza, t, this.characters.Values.ToArray(), this.enemyConnection.EnemyCharacters.Values.ToArray(), this.mapObjectController.Obstacles.ToArray<ObstacleObject>(), angle);

			if (string.IsNullOrEmpty(Chat.ChatController.Instance.OwnMasterId))
			{
				// Falls back to the deck entry with the smallest key; for example, keys 3, 1 and 5
				// select entry 1. The deck must hold at least one character, because Min throws on
				// an empty sequence.
				int minId = myCharacter.CharacterDeck.Characters.Keys.Min();
				Chat.ChatController.Instance.OwnMasterId = myCharacter.CharacterDeck.Characters[minId].MasterId;
			}

			this.myCharacter.ApplyDownState();

			// 自キャラが生成終わったのを教える
			this.isInitializedOwnCharacter.Value = true;
		}

		private void InitializeOtherCharacter(OtherCharacter other, PlayerCharacter character)
		{
			// Generation is asynchronous, so the same player can reach this point twice. The
			// second arrival is ignored.
			if (this.characters.ContainsKey(character.PlayerID))
			{
				return;
			}

			// リストに追加し、処理を振り分ける
			this.characters.Add(character.PlayerID, character);

			if (other.down)
			{
				character.State.IsDown.Value = true;
			}

			// Reads the own character's identification. The flag is true when the other player's
			// identification differs from the own one.
			this.WorldSpaceUI.GenerateOtherPlayerInformation(character, this.myCharacter.Identification != character.Identification);

			this.battleUi.AddOtherPlayer(character);
			// Feeds the initial movement through the same path as a movement message so that the
			// new character is placed.
			this.battleController.OnRecvMovingOtherCharacter(new OtherMoving { playerID = character.PlayerID, movement = other.movement });
		}

		private void OnRecvOtherCharacters(EarlierOtherCharacters param)
		{
			this.PlayerGenerator
				.GenerateWaitMyCharacterObservable()
				.Subscribe(_ =>
				{
					// Waits on the generator before generating anything, then walks the list in
					// reverse. Players that are already present at that moment are skipped.
					foreach (var other in param.characters.Reverse())
					{
						if (this.characters.ContainsKey(other.playerID))
						{
							continue;
						}

						PlayerGenerator.Parameter parameter = this.PlayerGenerator.GenerateParameter(other);

						this.PlayerGenerator
							.GenerateOtherObservable(parameter, other.characterNumber, battleController.Broadcaster)
							.Subscribe((character) =>
							{
								this.InitializeOtherCharacter(other, character);
							})
							.AddTo(this)
							.AddTo(this.disposables);
					}
				})
				.AddTo(this)
				.AddTo(this.disposables);
		}

		private void OnRecvNewCharacter(NewCharacter param)
		{
			var other = param.character;

			this.PlayerGenerator
				.GenerateWaitMyCharacterObservable()
				.Subscribe(_ =>
				{
					if (this.characters.ContainsKey(other.playerID))
					{
						return;
					}

					PlayerGenerator.Parameter parameter = this.PlayerGenerator.GenerateParameter(other);

					this.PlayerGenerator
						.GenerateOtherObservable(parameter, other.characterNumber, battleController.Broadcaster)
						.Subscribe((character) =>
						{
							this.InitializeOtherCharacter(other, character);

							character.State.SetImmuneValue(param.character.immune);
						})
						.AddTo(this)
						.AddTo(this.disposables);
				})
				.AddTo(this)
				.AddTo(this.disposables);
		}

		private void OnRecvRemoveLogoutCharacter(LogoutCharacter param)
		{
			// Unknown IDs are ignored. Otherwise the character is removed from the UI, disposed,
			// and removed from the dictionary, in that order.
			if (!this.characters.ContainsKey(param.playerID))
			{
				return;
			}

			var character = this.characters[param.playerID];

			if (this.battleUi != null)
			{
				this.battleUi.RemovePlayer(character);
			}

			character.Dispose();
			this.characters.Remove(param.playerID);
		}

		private void OnRecvQuestStartPerformance(QuestStartPerformanceNotification param)
		{
			// スタートフェードイン終了後にDirectionController.Questを実行し
			// フィールド操作をOnに切り替える
			if (this.IsEndQuestStartFade)
			{
				this.QuestStartProcesss();
			}

			// The notification's half of the handshake. The flag is set even when the fade has not
			// ended, so the fade callback can run the start later.
			this.catchedQuestStartNotification = true;
		}

		private void QuestStartProcesss()
		{
			// Field input is turned back on only when the quest-start direction calls back.
			this.directionUI.QuestStart(() =>
			{
				ActionInputManager.Instance.EnableAll(SwitchingType.QuestStart, true);
			});

			// In the tutorial, the chat toggle and the tutorial-switched input are turned off.
			if (Player.Instance.IsTutorial)
			{
				Chat.ChatController.Instance.Window.Footer.SetActiveChatToggle(false);
				ActionInputManager.Instance.EnableInTutorial(SwitchingType.Tutorial, false);
			}
		}

		private void OnRecvChangeBgm(ChangeBgm param)
		{
			this.ChangeBgm(param.bgmType);
		}

		private void ChangeBgm(QuestBgmType type)
		{
			// クエストデータを取得し、BGMの取得を行う
			QuestMasterSetting setting = this.GetQuestSettingData();
			string bgmName = setting.initialBgm;
			// INITIAL, or any other value not listed, keeps the initial BGM. An empty name plays
			// nothing, so after the StopBgm in OnRecvMyCharacter the quest starts silent.
			switch (type)
			{
			case QuestBgmType.INITIAL:
				break;
			case QuestBgmType.CHANGED1:
				bgmName = setting.changedBgm1;
				break;
			case QuestBgmType.CHANGED2:
				bgmName = setting.changedBgm2;
				break;
			}

			if(!string.IsNullOrEmpty(bgmName))
			{
				SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm(bgmName);
			}
		}

		private void OnRecvChatMessage(PlayerID playerId, string message, IObservable<bool> filterObservable)
		{
			var character = this.GetPlayerCharacter(playerId);
			if (character == null)
			{
				return;
			}

			// The message is shown only if the filter reports no NG word. The subscription is tied
			// to the character's controller, so it ends when that object is destroyed.
			filterObservable.Subscribe(isNgWord =>
				{
					if (isNgWord || character == null)
					{
						return;
					}

					this.WorldSpaceUI.GenerateOverheadMessage(message, character, 2f, 0f);
				})
				.AddTo(character.Controller);
		}

		private void OnRecvEmojiStamp(PlayerID playerId, IconID iconId)
		{
			// Stamps from unknown players are ignored.
			var character = this.GetPlayerCharacter(playerId);
			if (character == null)
			{
				return;
			}

			this.WorldSpaceUI.GenerateOverheadStamp(IconType.Emoji, iconId, character, 2f, 15f);
			this.WorldSpaceUI.GenerateDistantPlayerStamp(character, iconId);
		}

		private void OnRecvPlayDirection(PlayDirection message)
		{
			this.directionUI.StageDirection(message);
		}

		private void OnRecvSceneTranslationNotification(SceneTranslationNotification param)
		{
			// Marks the coming disconnect as normal, fades out, then logs out and loads the scene
			// named by the server.
			Session.Instance.TreatingDisconnectAsError = false;

			Fader.Instance.FadeOut(() =>
			{
				Session.Instance.Sender.SendLogoutRequest();
				SceneManager.LoadScene(param.sceneName);
			});
		}

		private void OnRecvQuestResult(QuestFinishNotification param)
		{
			if (!this.isInitializedOwnCharacter.Value)
			{
				this.LoginFailed(LoginResultReason.NotFound);
				return;
			}

			// The MVP is the first ID in the damage ranking that belongs to a player still
			// present, own or other. For example, with a ranking of [A, B] where A has logged out,
			// B is chosen. If no ranked player is present, the MVP is null.
			PlayerID mvpPlayerID = null;
			for (int i = 0; i < param.playerDamageRanking.Length; i++)
			{
				var character = this.GetPlayerCharacter(param.playerDamageRanking[i]);

				if (character != null)
				{
					mvpPlayerID = param.playerDamageRanking[i];
					break;
				}
			}

			this.FinishQuest(param.cleared, param.killedEnemy, TimeSpan.FromSeconds(param.clearTime), mvpPlayerID);
		}

		private void FinishQuest(bool cleared, KilledEnemy killedEnemy, TimeSpan clearTime, PlayerID mvpPlayer)
		{
			// Closes open windows, stops all input including the option button, and turns off and
			// disposes auto battle before the result is shown.
			if (this.battleUi != null)
			{
				this.battleUi.CloseOptionWindow();
				this.battleUi.CloseBattleFailedWindow();
			}

			ChatController.Instance.CloseAllChatWindows();

			// 入力系を解除
			ActionInputManager.Instance.EnableAll(SwitchingType.QuestEnd, false);
			ActionInputManager.Instance.EnableOptionButton(SwitchingType.QuestEnd, false);

			// サーバー通信の切断を例外扱いから通常に変更
			Session.Instance.TreatingDisconnectAsError = false;
			this.AutoBattleController.Activate(AutoBattle.AutoBattle.Type.None);
			this.AutoBattleController.Dispose();

			// オブジェクトを消しに入る
			this.mapObjectController.OnFinishQuest();

			this.directionUI.StopDyingDirection();
			this.battleUi.CloseBattleFailedWindow();

			// A failed quest shows the result after the failure direction finishes. A cleared
			// quest drops the time scale to 0.1, then restores it to 1.0 in a 0.2-second timer
			// callback before showing the result.
			if (!cleared)
			{
				this.directionUI.QuestFailed(() =>
				{
					this.OpenRewultWindow(cleared, killedEnemy, clearTime, mvpPlayer);
				});
			}
			else
			{
				// タイムスケールを遅くして演出効果を増す
				Time.timeScale = 0.1f;

				Observable
					.Timer(TimeSpan.FromSeconds(0.2f))
					.Subscribe(_ =>
					{
						Time.timeScale = 1.0f;
						this.OpenRewultWindow(cleared, killedEnemy, clearTime, mvpPlayer);
					})
					.AddTo(this.disposables)
					.AddTo(this.gameObject);
				SoundManager.Instance.PlayGameSe("se_sys_boss_end");
			}
		}

		private void OpenRewultWindow(bool cleared, KilledEnemy killedEnemy, TimeSpan clearTime, PlayerID mvpPlayer)
		{
			// 終了処理をしてからリザルトウィンドウのPresentation へ映る
			System.Action finishProcess = () =>
			{
				this.WorldSpaceUI.gameObject.SetActive(false);
				this.directionUI.gameObject.SetActive(false);
				CameraController.Instance.GrayscaleAnimation.Finish();

				UnityEngine.Light[] lights = FindObjectsOfType <UnityEngine.Light>();
				for(int i=0; i<lights.Length; i++)
				{
					lights[i].enabled = false;
				}

				Chat.ChatController.Instance.Window.Footer.InBattle = false;
				Chat.ChatController.Instance.Window.Footer.onOpen -= this.OnChangeChatState;

				this.battleUi.Dispose();
			};

			this.resultController.ShowQuestResult(cleared, GetQuestSettingData(), clearTime, mvpPlayer, MyCharacter, this.characters.Values.ToArray(), finishProcess);
		}

		public void GoToNextScene(QuestID nextQuestId, int? stageInstanceId = null)
		{
			// A non-null quest logs out and reloads the action scene for that quest; a null quest
			// logs out and goes to the lobby.
			if (nextQuestId != null)
			{
				this.Logout(LogoutReason.TimeLimit);
				this.LoadActionScene(nextQuestId, stageInstanceId, false, false);
			}
			else
			{
				this.Logout(LogoutReason.BackToMyPage);
				this.LoadLobbyScene();
			}
		}

		/// <summary>
		/// Same behavior as the overload above. A call with a plain int stage instance ID binds to
		/// this one.
		/// </summary>
		public void GoToNextScene(QuestID nextQuestId, int stageInstanceId)
		{
			if (nextQuestId != null)
			{
				this.Logout(LogoutReason.TimeLimit);
				this.LoadActionScene(nextQuestId, stageInstanceId, false, false);
			}
			else
			{
				this.Logout(LogoutReason.BackToMyPage);
				this.LoadLobbyScene();
			}
		}

		private void OnRecvSyncEnemyEmojiStamp(SyncEnemyEmojiStamp param)
		{
			EnemyCharacter enemy;
			// Ignores stamps for enemies that are unknown or null. The server's remaining time is
			// passed through to the overhead stamp.
			if(!this.EnemyCharacters.TryGetValue(param.id, out enemy) || enemy == null)
			{
				return;
			}

			this.WorldSpaceUI.GenerateOverheadStamp(IconType.EnemyIcon, param.emojiStamp, enemy, param.remainTime, 1f);
			this.WorldSpaceUI.GenerateDistantEnemyStamp(enemy, param.emojiStamp);
		}
	}
}
