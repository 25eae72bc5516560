/*
 * Runs the lobby scene: it loads assets and sound, connects to the lobby server, logs in, and then
 * keeps the local and remote characters in step with server messages. Awake starts two parallel
 * jobs, the lobby connection and the player data refresh, then loads lobby data, effects and stamp
 * icons, and only then sends the login request. The login result loads the map and spawns NPCs,
 * the own-character sync builds the local player and fades in, and the later receive handlers add,
 * move, reposition, update or remove other players. Connection and login failures log out and send
 * the user either back to the lobby scene or to the title scene. Dispose undoes every event
 * subscription, disconnects the session and releases characters and cached assets.
 */
using Galvezo.Asset;
using Galvezo.Chat;
using Galvezo.Models.Player;
using Galvezo.Models.Tutorial;
using Galvezo.Network;
using Galvezo.Network.LobbyServer;
using Galvezo.Network.Rpc;
using Galvezo.Scene.Lobby.Character;
using Galvezo.Scene.Lobby.Character.Npc;
using Galvezo.Scene.Lobby.Input;
using Galvezo.Scene.Lobby.Signboard;
using Galvezo.Sound;
using Galvezo.Tutorial;
using Galvezo.UI;
using Galvezo.Utility;
using Galvezo.Utility.Input;
using SolteRex;
using SolteRex.Lobby;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Galvezo.Environment;
using Player = Galvezo.Scene.Lobby.Character.Player;

namespace Galvezo.Scene.Lobby
{
    public class Controller : SceneController
    {
        [SerializeField]
        CameraController cameraController;
        [SerializeField]
        LobbyWorldSpaceUIGenerator worldSpaceUIGenerator;
        [SerializeField]
        InputPresenter inputPresenter;

        /// <summary>
        /// Null until SetupLobbyServerSession runs, so SendLoginRequest and Logout do nothing when
        /// the lobby connection never succeeded.
        /// </summary>
        Session session;
        /// <summary>
        /// Collects subscriptions and the signboard connection so that Dispose can end them all in
        /// one call.
        /// </summary>
        CompositeDisposable disposables = new CompositeDisposable();
        /// <summary>
        /// Holds other players only; the local player is kept in myPlayer and is never added here,
        /// so GetPlayer checks both.
        /// </summary>
        readonly Dictionary<PlayerID, Player> players = new Dictionary<PlayerID, Player>();
        readonly Dictionary<string, Npc> npcs = new Dictionary<string, Npc>();
        Player myPlayer;
        SignboardConnection signboardConnection;
        /// <summary>
        /// Set from the lobby lookup response in ConnectLobby and sent with the login request, so
        /// it must be filled before SendLoginRequest runs.
        /// </summary>
        string authToken;

        public LobbyWorldSpaceUIGenerator WorldSpaceUIGenerator => worldSpaceUIGenerator;
        public Player MyPlayer => myPlayer;

        void OnOpenWindow(Window window)
        {
            window.SetSceneController(this);
        }

        /// <summary>
        /// On retry the lobby scene is reloaded after a fresh time sync; otherwise the user returns
        /// to the title scene. The logout is sent first in both cases.
        /// </summary>
        void OnFailedToConnectToLobbyServer(bool retrying)
        {
            Logout(LogoutReason.Unreachable);

            Darken.Instance.Pop();
            if (retrying)
            {
                TimeSynchronizer.SynchronizeAsynchronously();
                LoadLobbyScene();
            }
            else
            {
                LoadTitleScene();
            }
        }

        void OnFailedToConnectToServer()
        {
            Logout(LogoutReason.Exit);
            LoadTitleScene();
        }

        /// <summary>
        /// A Yes answer syncs time and reloads the lobby to reconnect; a No answer logs out for
        /// good and goes back to the title scene.
        /// </summary>
        void OnExpiredLobbyServerCommunication()
        {
            UI.Controller.Instance.ShowYesNoErrorDialog(new MessageId("Msg_Common_4150"), new MessageId("Msg_Common_1060"), new MessageId("Msg_Common_1110"), b =>
            {
                if (b)
                {
                    TimeSynchronizer.SynchronizeAsynchronously();
                    Logout(LogoutReason.Unreachable);
                    LoadLobbyScene();
                }
                else
                {
                    Logout(LogoutReason.Exit);
                    LoadTitleScene();
                }
            });
        }

        /// <summary>
        /// The logout goes out at once, but the title scene loads only after the user closes the
        /// error dialog.
        /// </summary>
        void LoginFailed()
        {
            Logout(LogoutReason.Exit);

            UI.Controller.Instance.ShowTextErrorDialog(new MessageId("Msg_Common_4150"), () =>
            {
                LoadTitleScene();
            });
        }

        void Awake()
        {
            // Progress slices add up to a full bar: seven slices of 0.1 here and in the login and
            // sync handlers, plus 0.2 when the map scene loads, give 0.7 + 0.2 + 0.1 = 1.0.
            Fader.Instance.SetProgressBarView(progressBarProcessor);
            Shadows.Initialize();
            // Each handler registered here on the UI controller is removed again in Dispose; they
            // are singletons that outlive this scene.
            UI.Controller.Instance.OnBack += OnBackKey;
            UI.Controller.Instance.OnOpenWindow += OnOpenWindow;
            UI.Controller.Instance.ServerErrorDialogBuilder.OnFailedToConnectApiServer += OnFailedToConnectToServer;
            UI.Controller.Instance.ServerErrorDialogBuilder.OnFailedToConnectCacheServer += OnFailedToConnectToServer;
            UI.Controller.Instance.ServerErrorDialogBuilder.OnFailedToConnectLobbyServer += OnFailedToConnectToLobbyServer;

            // The lobby connection and the player data refresh run side by side; both must finish
            // before the scene data stream starts.
            var lobbyConnectAndPlayerUpdate = new List<IObservable<Unit>>()
            {
                ConnectLobby().Do(_ => progressBarProcessor.AddPercentage(0.1f)),
                Galvezo.Models.Player.Player.Instance.Update().Do(_ => progressBarProcessor.AddPercentage(0.1f))
            };

            // These three loads run one after another because each ContinueWith waits for the step
            // before it to finish.
            var lobbySceneConstitution = Locator.Instance.LoadForLobby().Do(_ => progressBarProcessor.AddPercentage(0.1f))
                                                    .ContinueWith(EffectLoader.LoadEffectsAsync(Locator.Instance.LobbyNpc.GetUseEffectIds())).Do(_ => progressBarProcessor.AddPercentage(0.1f))
                                                    .ContinueWith(IconLoader.LoadStampIcon()).Do(_ => progressBarProcessor.AddPercentage(0.1f));

            // Login is sent only after the connection, the player update and all scene data have
            // loaded, so the map and NPC settings exist when the login result comes in.
            Observable.WhenAll(lobbyConnectAndPlayerUpdate)
                .ContinueWith(lobbySceneConstitution)
                .Subscribe(_ => 
                {
                    SendLoginRequest();
                }).AddTo(gameObject).AddTo(disposables);

            // The sound loads are not part of the login chain, so BGM and ambient sound can start
            // before or after login.
            SoundLoader.LoadCommonData().Subscribe().AddTo(gameObject);
            SoundLoader.LoadAsync(SoundLoader.ResourceCategory.Bgm, Locator.Instance.General.LobbySetting.BgmName, SoundPurpose.BGM).Do(_ => progressBarProcessor.AddPercentage(0.1f))
                .Subscribe(_ => {
                    SoundManager.Instance.PlayBgm(Locator.Instance.General.LobbySetting.BgmName);
                }).AddTo(gameObject).AddTo(disposables);
            SoundLoader.LoadAsync(SoundLoader.ResourceCategory.Se, "se_amb_lobby", SoundPurpose.EnviromentSe).Do(_ => progressBarProcessor.AddPercentage(0.1f))
                .Subscribe(_ => { 
                    SoundManager.Instance.PlayEnviromentSe("se_amb_lobby");
                }).AddTo(gameObject).AddTo(disposables);

            TimeSynchronizer.StartPeriodicSychronize();

            // Created here, but it only gets a receiver and players later, in
            // SetupLobbyServerSession and CreateMyCharacter.
            signboardConnection = new SignboardConnection(this, worldSpaceUIGenerator);
            disposables.Add(signboardConnection);
        }

        /// <summary>
        /// If the connection failed, session is still null and no request goes out.
        /// </summary>
        void SendLoginRequest()
        {
            if (session != null)
            {
                session.Sender.SendLoginRequest(new SolteRex.Lobby.LoginRequest()
                {
                    playerID = Galvezo.Models.Player.Player.Instance.PlayerID.ToString(),
                    authToken = authToken
                });
            }
        }

        /// <summary>
        /// Chains chat reconnect, the lobby lookup request and the real-time connection. Any error
        /// shows the API connection error dialog and is swallowed, so the returned stream completes
        /// without a value instead of failing.
        /// </summary>
        IObservable<Unit> ConnectLobby()
        {
            return ChatController.Instance.Reconnect()
                .ContinueWith(_ => new GetLobbyRequest().Send())
                .ObserveOnMainThread()
                .ContinueWith((GetLobbyResponse res) =>
                {
                    authToken = res.response.LobbyAuthToken;
                    return ConnectRealTimeServer.ConnectToLobbyServer(res.response.Lobby.IpAddress, res.response.Lobby.Port)
                                                .Select((Session s) =>
                                                {
                                                    SetupLobbyServerSession(s);
                                                    return Unit.Default;
                                                });
                })
                .CatchIgnore((Exception e) =>
                {
                    UI.Controller.Instance.ServerErrorDialogBuilder.ShowApiConnectionError();
                });
        }

        /// <summary>
        /// Wires every server and chat event this scene handles; Dispose must remove the same set,
        /// so a new handler added here needs a matching removal there.
        /// </summary>
        void SetupLobbyServerSession(Session session)
        {
            this.session = session;
            this.session.onExpiredCommunication += OnExpiredLobbyServerCommunication;

            session.Receiver.OnRecvLoginResult += OnRecvLoginResult;
            session.Receiver.OnRecvLogoutCharacter += OnRecvRemoveLogoutCharacter;
            session.Receiver.OnRecvSyncMyCharacter += OnRecvMyCharacter;
            session.Receiver.OnRecvEarlierOtherCharacters += OnRecvOtherCharacters;
            session.Receiver.OnRecvNewCharacter += OnRecvNewCharacter;
            session.Receiver.OnRecvOtherMoving += OnRecvOtherMoving;
            session.Receiver.OnRecvForceReposition += OnRecvForceReposition;

            session.Receiver.OnRecvUpdateAvatar += OnRecvUpdateAvatar;
            session.Receiver.OnRecvChangeAuthorizedChat += OnRecvChangeAuthorizedChat;
            signboardConnection.SetNetworkSessionReceiver(session.Receiver);

            ChatController.Instance.onRecvMessage += OnRecvChatMessage;
            ChatController.Instance.onRecvStamp += OnRecvEmojiStamp;
            ChatController.Instance.Window.GoToQuest += StartQuest;
        }

        /// <summary>
        /// Sends only when a session was set up. The disconnect-as-error flag is cleared before the
        /// request, so any disconnect that follows the logout is seen with the flag already off.
        /// </summary>
        public override void Logout(LogoutReason reason)
        {
            if (session != null)
            {
                Session.Instance.TreatingDisconnectAsError = false;
                Session.Instance.Sender.SendLogoutRequest(new LogoutRequest() { reason = reason });
            }
        }

        /// <summary>
        /// Order matters: subscriptions and the signboard connection end first, then event handlers
        /// are removed, the session is disconnected and nulled, and only then are characters
        /// disposed and loader caches compressed.
        /// </summary>
        public override void Dispose()
        {
            if (disposables != null && !disposables.IsDisposed)
            {
                disposables.Dispose();
            }
            ChatController.Instance.onRecvMessage -= OnRecvChatMessage;
            ChatController.Instance.onRecvStamp -= OnRecvEmojiStamp;
            ChatController.Instance.Window.GoToQuest -= StartQuest;
            UI.Controller.Instance.OnBack -= OnBackKey;
            UI.Controller.Instance.OnOpenWindow -= OnOpenWindow;
            UI.Controller.Instance.ServerErrorDialogBuilder.OnFailedToConnectApiServer -= OnFailedToConnectToServer;
            UI.Controller.Instance.ServerErrorDialogBuilder.OnFailedToConnectCacheServer -= OnFailedToConnectToServer;
            UI.Controller.Instance.ServerErrorDialogBuilder.OnFailedToConnectLobbyServer -= OnFailedToConnectToLobbyServer;
            TimeSynchronizer.EndPeriodicSychronize();

            if (session != null)
            {
                session.onExpiredCommunication -= OnExpiredLobbyServerCommunication;
                session.Receiver.OnRecvLoginResult -= OnRecvLoginResult;
                session.Receiver.OnRecvLogoutCharacter -= OnRecvRemoveLogoutCharacter;
                session.Receiver.OnRecvSyncMyCharacter -= OnRecvMyCharacter;
                session.Receiver.OnRecvEarlierOtherCharacters -= OnRecvOtherCharacters;
                session.Receiver.OnRecvNewCharacter -= OnRecvNewCharacter;
                session.Receiver.OnRecvOtherMoving -= OnRecvOtherMoving;
                session.Receiver.OnRecvForceReposition -= OnRecvForceReposition;

                session.Receiver.OnRecvUpdateAvatar -= OnRecvUpdateAvatar;
                session.Receiver.OnRecvChangeAuthorizedChat -= OnRecvChangeAuthorizedChat;
                // Nulling the session after disconnecting makes a later Logout or SendLoginRequest
                // a no-op.
                session.Disconnect();
                session = null;
            }

            if (npcs != null && npcs.Count > 0)
            {
                foreach (var npc in npcs)
                {
                    npc.Value.Dispose();
                }
            }

            if (myPlayer != null)
            {
                myPlayer.Dispose();
            }

            foreach (var player in players.Values)
            {
                if (player != null)
                {
                    player.Dispose();
                }
            }

            Shadows.Destroy();
            AnimationLoader.Compress();
            EffectLoader.Compress();
            AvatarLoader.Compress();
            MapObjectLoader.Compress();
            SkillCardMaterialLoader.Compress();
            SkitLoader.Compress();
            SpriteAssetLoader.Compress();

            Locator.Instance.ClearForLobby();
        }

        /// <summary>
        /// Only the back key on the default menu window asks to leave the lobby; back keys on other
        /// windows are ignored here.
        /// </summary>
        void OnBackKey(WindowType type)
        {
            if (type != WindowType.DefaultMenuWindow)
            {
                return;
            }

            UI.Controller.Instance.ShowYesNoDialog(new MessageId("Msg_Common_2250"), new MessageId("Msg_Common_1030"), new MessageId("Msg_Common_1120"), result =>
            {
                if (result)
                {
                    Logout(LogoutReason.Exit);
                    LoadTitleScene();
                    return;
                }
            });
        }

        /// <summary>
        /// The own player is checked first because it is not stored in the players dictionary; an
        /// unknown ID returns null, and callers skip the message.
        /// </summary>
        public Player GetPlayer(PlayerID playerID)
        {
            if (myPlayer != null && myPlayer.PersonalInformation.PlayerID == playerID)
            {
                return myPlayer;
            }

            if (players.ContainsKey(playerID))
            {
                return players[playerID];
            }
            return null;
        }

        /// <summary>
        /// A failed login logs out and leaves the scene. On success it sets up physics, starts
        /// loading the map, spawns NPCs and shows any pending dialogs. The own character itself is
        /// built later, in OnRecvMyCharacter.
        /// </summary>
        void OnRecvLoginResult(LoginResult param)
        {
            if (!param.success)
            {
                LoginFailed();
                return;
            }

            // Turns off collisions between any two objects on the character layer, so avatars pass
            // through each other.
            Physics.IgnoreLayerCollision((int)CollisionLayer.Character, (int)CollisionLayer.Character);
            MapSceneLoader.SetActiveSceneAsync(param.mapName).Do(_ => progressBarProcessor.AddPercentage(0.2f))
                .Subscribe(_ =>
                {
                    var myCharacter = new MyCharacter()
                    {
                        playerID = param.playerID,
                    };

                    // The own-character message is sent only once the map scene is active, not at
                    // login time.
                    Session.Instance.Sender.SendMyCharacter(myCharacter);

                    if (MapSceneLoader.ExistsSetting(param.mapName))
                    {
                        // The map setting is applied only when one exists for this map name, using
                        // the "default" variant.
                        MapSceneLoader.LoadAndApplyMapSetting(param.mapName, "default").AddTo(this).AddTo(disposables);
                    }

                }).AddTo(this).AddTo(disposables);

            // NPCs are spawned at once, while the map load above may still be pending.
            // Dictionary.Add throws if two settings produce the same NPC Id.
            NpcGenerator npcGenerator = GetComponent<NpcGenerator>();
            foreach (LobbyNpcSetting setting in Locator.Instance.LobbyNpc.GetAllLobbyNpcSetting())
            {
                Npc npc = npcGenerator.Generate(setting, this);
                npcs.Add(npc.Id, npc);
            }

            bool arg;
            SceneShared.Instance.TryGetValue(SceneSharedKey.OpenQuestSelect, out arg);
            if (arg)
            {
                UI.Controller.Instance.OpenQuestSelectWindow();
            }

            // Finished joining a quest wins over a disconnect: when both flags are set, only the
            // finished message shows and both keys are cleared.
            SceneShared sceneShared = SceneShared.Instance;
            bool shared = false;
            if (sceneShared.TryGetValue(SceneSharedKey.FinishedJoiningQuest, out shared) && shared == true)
            {
                UI.Controller.Instance.ShowTextDialog(new MessageId("Msg_Common_5020"));
                sceneShared.DeleteKey(SceneSharedKey.FinishedJoiningQuest);
                sceneShared.DeleteKey(SceneSharedKey.DisconnectedFromQuest);
            }
            else if (sceneShared.TryGetValue(SceneSharedKey.DisconnectedFromQuest, out shared) && shared == true)
            {
                UI.Controller.Instance.ShowTextDialog(new MessageId("Msg_Common_5030"));
                sceneShared.DeleteKey(SceneSharedKey.DisconnectedFromQuest);
            }

            // Tutorial transitions run before the tutorial check, so a player still in the
            // tutorial never reaches the mission window or mission notice below.
            TransitionByTutorialCheckPoint();
            if (Galvezo.Models.Player.Player.Instance.IsTutorial)
            {
                return;
            }

            //※チュートリアルでは表示しない
            if (Galvezo.Models.Player.Player.Instance.GetLastLoginDateTimeByPlayerPrefs().Date != TimeSynchronizer.Now.Date)
            {
                Locator.Instance.LoadMessage("Mission").Subscribe(_ =>
                {
                    UI.Controller.Instance.AddWindow(WindowType.MissionWindow, Layer.FrontBack, true);
                }).AddTo(gameObject);
            }
            // Stored whether or not the window opened, so the window shows at most once per day.
            Galvezo.Models.Player.Player.Instance.SetLastLoginDateTimeToPlayerPrefs(TimeSynchronizer.Now.Date);

            bool isDisplayMissionAchievedNotice = false;
            if (sceneShared.TryGetValue(SceneSharedKey.DisplayMissionAchievedNotice, out isDisplayMissionAchievedNotice) && isDisplayMissionAchievedNotice == true)
            {
                UI.Controller.Instance.PopMissionAchiveNotice(1f);
                // The flag is set to false rather than deleted, so later reads find the key but
                // skip the notice.
                sceneShared.Set(SceneSharedKey.DisplayMissionAchievedNotice, false);
            }
        }

        /// <summary>
        /// Builds the local player and then fades in, so the screen stays dark until the own
        /// character exists.
        /// </summary>
        void OnRecvMyCharacter(SyncMyCharacter param)
        {
            progressBarProcessor.AddPercentage(0.1f);

            CreateMyCharacter(param);

            Fader.Instance.FadeIn(null, false);
        }

        void OnRecvOtherCharacters(EarlierOtherCharacters param)
        {
            // Created in reverse list order. CreateOtherCharacter keeps the first entry for each
            // ID, so a duplicate ID later in the list is the one that gets spawned.
            foreach (var player in Enumerable.Reverse(param.characters))
            {
                CreateOtherCharacter(player);
            }
        }

        void OnRecvNewCharacter(NewCharacter param)
        {
            CreateOtherCharacter(param.character);
        }

        /// <summary>
        /// A logout for an unknown ID is ignored. Otherwise the player is disposed and then dropped
        /// from the dictionary, so GetPlayer stops returning it.
        /// </summary>
        void OnRecvRemoveLogoutCharacter(LogoutCharacter param)
        {
            if (!players.ContainsKey(param.playerID))
            {
                return;
            }
            Player logoutPlayer = players[param.playerID];
            logoutPlayer.Dispose();
            players.Remove(param.playerID);
        }

        void OnRecvOtherMoving(OtherMoving param)
        {
            // Only running and stopping movements are handled; any other movement type is ignored.
            switch (param.movement.type)
            {
                case MovementType.Running:
                    MoveOtherCharacter(param);
                    break;
                case MovementType.Stopping:
                    StopOtherCharacter(param);
                    break;
            }
        }
        /// <summary>
        /// Players that are not known locally are skipped; the own player can be moved too, because
        /// GetPlayer also matches myPlayer.
        /// </summary>
        void OnRecvForceReposition(ForceReposition param)
        {
            foreach (var reposition in param.positions)
            {
                Player player = GetPlayer(reposition.id);

                if (player == null)
                {
                    continue;
                }

                player.Controller.Mover.RepositionImmediate(new Vector3(reposition.position.x, reposition.position.y, reposition.position.z));
            }
        }

        void OnRecvChangeAuthorizedChat(ChangeAuthorizedChat param)
        {
            ChatController.Instance.Authorized = param.authorized;
        }

        /// <summary>
        /// The bubble waits for the filter result. The subscription is tied to the player's
        /// controller, so it ends if that player's object is destroyed first; a word flagged by the
        /// filter shows nothing.
        /// </summary>
        void OnRecvChatMessage(PlayerID playerId, string message, IObservable<bool> filterObservable)
        {
            var player = GetPlayer(playerId);
            if (player == null)
            {
                return;
            }
            filterObservable.Subscribe(isNgWord =>
            {
                if (isNgWord || player == null)
                {
                    return;
                }
                worldSpaceUIGenerator.GenerateOverheadMessage(message, player, 2f, 0f);
            }).AddTo(player.Controller);
        }

        /// <summary>
        /// Shows the stamp both over the avatar and in the distant-player display, for the same
        /// player and stamp.
        /// </summary>
        void OnRecvEmojiStamp(PlayerID playerId, IconID stamp)
        {
            Player player = GetPlayer(playerId);
            if (player == null)
            {
                return;
            }

            worldSpaceUIGenerator.GenerateOverheadStamp(IconType.CommonAlchemist, stamp, player, 2f, 0f);
            worldSpaceUIGenerator.GenerateDistantPlayerStamp(player, playerId, stamp);
        }

        /// <summary>
        /// Does nothing for unknown players or when the master ID has not changed. For the own
        /// player it also loads the new model's common sound effects and updates chat's own master
        /// ID before the avatar is changed.
        /// </summary>
        void OnRecvUpdateAvatar(UpdateAvatar param)
        {
            Player player = GetPlayer(param.PlayerId);

            if (player != null)
            {
                if (player.MasterId == param.MasterId)
                {
                    return;
                }

                if (player.IsMySelf)
                {
                    if (Locator.Instance.Character.GetOrDefaultAppearance(param.MasterId) is CharacterAppearanceSetting model)
                    {
                        SoundLoader.LoadCharacterCommonSe(model.model, SoundPurpose.LobbyCharacterSe).Subscribe().AddTo(gameObject);
                    }

                    ChatController.Instance.OwnMasterId = param.MasterId;
                }

                player.SetCharacterMasterId(param.MasterId);
            }
        }

        /// <summary>
        /// Spawn angle is fixed at 0 for the own player; the server position keeps its Y, while
        /// other players are placed at Y 0.
        /// </summary>
        void CreateMyCharacter(SyncMyCharacter param)
        {
            var parameter = new PlayerGenerator.Parameter()
            {
                playerID = param.playerID,
                masterID = param.masterID,
                name = param.playerName,
                position = new Vector3(param.position.x, param.position.y, param.position.z),
                angle = 0f,
            };

            myPlayer = GetComponent<PlayerGenerator>().GenerateOwn(parameter);

            // Looks the gesture input up by object path, so the scene must contain
            // TouchManager/GestureInput, or this throws.
            GestureInput gestureInput = GameObject.Find("TouchManager/GestureInput").GetComponent<GestureInput>();
            cameraController.SetTarget(myPlayer.Controller.transform);
            cameraController.SetGestureEvent(gestureInput);
            Shadows.SetLookAtTarget(myPlayer.Controller.transform);
            worldSpaceUIGenerator.GeneratePlayerInformation(myPlayer);

            inputPresenter.Initilized(myPlayer);

            ChatController.Instance.OwnMasterId = myPlayer.MasterId;

            // Hands the shared players dictionary to the signboard connection, so players added or
            // removed later are visible to it too.
            signboardConnection.SetPlayers(myPlayer, players);
        }

        /// <summary>
        /// Returns the existing player when the ID is already known, so a character repeated in
        /// both the early list and a new-character message is not spawned twice.
        /// </summary>
        Player CreateOtherCharacter(OtherCharacter param)
        {
            if (players.ContainsKey(param.playerID))
            {
                return players[param.playerID];
            }

            var parameter = new PlayerGenerator.Parameter()
            {
                playerID = param.playerID,
                masterID = param.masterID,
                name = param.playerName,
                position = new Vector3(param.movement.fromX, 0, param.movement.fromZ),
                angle = param.movement.angle.Value,
            };

            Player player = GetComponent<PlayerGenerator>().GenerateOther(parameter);
            players.Add(param.playerID, player);
            worldSpaceUIGenerator.GeneratePlayerInformation(player);

            return player;
        }

        /// <summary>
        /// Messages about the own player are ignored, so local input alone drives it. The character
        /// first snaps to the start point, then moves along the unit direction from start to end.
        /// For example, from (0,0,0) to (3,0,4) gives the direction (0.6,0,0.8) at the sent speed.
        /// </summary>
        void MoveOtherCharacter(OtherMoving param)
        {
            Player player = GetPlayer(param.playerID);

            if (player == null || player == myPlayer)
            {
                return;
            }

            Galvezo.Character.Avatar.AbstractController playerController = player.Controller;
            if (playerController != null)
            {
                Vector3 from = new Vector3(param.movement.fromX, 0, param.movement.fromZ);
                Vector3 to = new Vector3(param.movement.toX, 0, param.movement.toZ);
                float angle = param.movement.angle.Value;
                float speed = param.movement.speed;

                playerController.Mover.Reposition(from);
                playerController.Mover.Move((to - from).normalized, angle, speed);
            }
        }

        /// <summary>
        /// Snaps to the end point and then moves with a zero direction and zero speed, keeping the
        /// sent angle.
        /// </summary>
        void StopOtherCharacter(OtherMoving param)
        {
            Player player = GetPlayer(param.playerID);

            if (player == null || player == myPlayer)
            {
                return;
            }

            Galvezo.Character.Avatar.AbstractController playerController = player.Controller;
            if (playerController != null)
            {
                playerController.Mover.Reposition(new Vector3(param.movement.toX, 0, param.movement.toZ));
                playerController.Mover.Move(Vector3.zero, param.movement.angle.Value, 0);
            }
        }

        /// <summary>
        /// Logout has to come first: it only sends while the session still exists.
        /// </summary>
        public void StartQuest(QuestID questId, int? stageInstanceId = null, bool privateQuest = false, bool usingSignboard = false)
        {
            Logout(LogoutReason.Quest);
            LoadActionScene(questId, stageInstanceId, privateQuest, usingSignboard);
        }

        /// <summary>
        /// Same as the other overload, but always passes a stage instance ID and leaves the other
        /// action-scene options at their defaults.
        /// </summary>
        public void StartQuest(QuestID nextQuestId, int stageInstanceId)
        {
            Logout(LogoutReason.Quest);
            LoadActionScene(nextQuestId, stageInstanceId);
        }

        public List<Signboard.InvitationSignboard> GetInvitationSignboardList()
        {
            return signboardConnection.GetInvitationSignboardList();
        }

        /// <summary>
        /// Resumes the tutorial from the last saved checkpoint once the uncleared tutorial
        /// resources have loaded.
        /// </summary>
        void TransitionByTutorialCheckPoint()
        {
            TutorialProgress? latestCheckPoint = TutorialSettingHoler.GetLatestCheckPoint();
            // Only a Finished checkpoint returns early. A missing checkpoint compares unequal to
            // Finished, so resources still load, but no case below runs.
            if ((latestCheckPoint == Network.Rpc.TutorialProgress.Finished) && latestCheckPoint.HasValue)
            {
                return;
            }

            TutorialResourceHolder.LoadResources(TutorialSettingHoler.GetNotClearedTutorialResourceNames())
                .Subscribe(_ =>
                {
                    if(latestCheckPoint.HasValue)
                    {
                        switch (latestCheckPoint.Value)
                        {
                            case TutorialProgress.TutorialBattleFinished:
                                // The shared flag is set as well as opening the window, so the
                                // quest select window can open again on a later lobby login.
                                SceneShared.Instance.Set(SceneSharedKey.OpenQuestSelect, true);
                                UI.Controller.Instance.GetFooter().OpenQuestSelectWindow();
                                break;

                            case TutorialProgress.SecondSkitFinished:
                                TutorialLauncher.PlayTutorial(TutorialStartTiming.ShowLobbyAfterSkitQuest);
                                break;

                            case TutorialProgress.GashaCasted:
                                // After the gacha tutorial ends, the team tutorial plays next, the
                                // same one that a TeamUpdateFinished checkpoint starts.
                                TutorialLauncher.PlayTutorial(TutorialStartTiming.AfterCastTutorialGasha, () =>
                                {
                                    TutorialLauncher.PlayTutorial(TutorialStartTiming.AfterTeamTutorial);
                                });
                                break;

                            case TutorialProgress.TeamUpdateFinished:
                                TutorialLauncher.PlayTutorial(TutorialStartTiming.AfterTeamTutorial);
                                break;
                        }
                    }
                }).AddTo(this);
        }
    }
}
