/*
 * Runs the title-scene login sequence and reports progress as a stream of State values.
 * LoginToLinkServer turns the link authentication callback into a one-value observable. Connect
 * takes a link session token and chains the game-server steps in a fixed order, and each step
 * pushes its State onto the same observer before passing it on. The API login response is kept in
 * a field that later steps and the public properties read, so they depend on that step having run.
 * A failure becomes a State instead of an error, and each path finishes with OnCompleted.
 */
using System;
using System.Collections.Generic;
using QuateMex;
using Galvezo.Asset;
using Galvezo.Chat;
using Galvezo.Models.Player;
using Galvezo.Network.Rpc;
using Galvezo.Sound;
using Galvezo.Utility;
using UniRx;
using UnityEngine;

namespace Galvezo.Scene.Title
{
    using Player = Galvezo.Models.Player.Player;

    internal class LoginFlow
    {
        /// <summary>
        /// The states that Connect emits. The mapped error states come from loginErrorStateList,
        /// Error covers any other failure, and the later members mark steps finished in chain
        /// order.
        /// </summary>
        public enum State
        {
            Error,
            DeviceRevoked,
            MasterVersion,
            DisabledUser,
            Maintenance,
            ConnectedWithLinkServer,
            DoneDeleteAccount,
            ConnectedWithApiServer,
            SyncedTimeWithNtpServer,
            ConnectedWithChatServer,
            Reconnected,
            LoadedWithSettings,
            LoadedWithCommonResources,
            Completed,
        }
        
        public enum Result
        {
            Success,
            DeviceRevoked,
        }

        public struct LinkLoginResultArgs
        {
            public LinkLoginResult result;
            public string token;
        }

        Network.Rpc.LoginResponseData loginResponseData = null;
        /// <summary>
        /// Maps exception messages from the servers to specific states. Any message not listed here
        /// becomes State.Error in OnRecieveLoginError.
        /// </summary>
        Dictionary<string, State> loginErrorStateList = new Dictionary<string, State>()
        {
            {"master_version", State.MasterVersion},
            {"disabled_user", State.DisabledUser},
            {"service_unavailable", State.Maintenance}
        };

        /// <summary>
        /// This is null until the API login step has stored its response.
        /// </summary>
        public Location CurrentLocation => loginResponseData != null ? loginResponseData.Location : null;
        /// <summary>
        /// Until the login response arrives, this reports Started.
        /// </summary>
        public TutorialProgress TutorialProgress => loginResponseData != null ? loginResponseData.TutorialProgress : TutorialProgress.Started;
        /// <summary>
        /// The login counts as a reconnection when the response places the player in a stage. That
        /// adds the Reconnected state and the lobby data load.
        /// </summary>
        bool Reconnected => loginResponseData != null && (loginResponseData.Location != null && loginResponseData.Location.IsStage);

        void SetSessionToken(Token token)
        {
            SceneShared.Instance.Set(SceneSharedKey.SessionToken, token.SessionToken);
        }

        void SetPersonalData(Account account, bool missionAchieved, int achievedMissionCount)
        {
            SetAccountData(account);

            SceneShared.Instance.Set(SceneSharedKey.DisplayMissionAchievedNotice, missionAchieved);
            Player.Instance.MissionAchievedCount.SetAchivedCount(achievedMissionCount);

            SmartBeatHandler.Instance.SetUserId(account.ID.ToString());
            AdjustHandler.AddSessionCallbackParameter(account.ID.ToString());
        }

        void SetAccountData(Account account)
        {
            Player.Instance.Initialize(
                account.ID,
                account.Name,
                account.Code
            );
        }

        public bool IsFirstTimeLogin()
        {
            // A missing or empty stored link device token is read as this device never having
            // logged in.
            return string.IsNullOrEmpty(LinkAuth.GetLinkDeviceToken());
        }

        void OnRecieveLoginError(IObserver<State> observer, Exception error)
        {
            // エラーコードが定数であればそれをレスポンスとして返す。そうでなければ、原始的な通信エラー
            if (loginErrorStateList.ContainsKey(error.Message))
            {
                observer.OnNext(loginErrorStateList[error.Message]);
                observer.OnCompleted();
            }
            else
            {
                // An unmapped failure is logged in full before it is reduced to State.Error.
                Debug.LogError(error);
                observer.OnNext(State.Error);
                observer.OnCompleted();
            }
        }

        public IObservable<State> Connect(string token)
        {
            // Each subscription starts a new run of the whole chain. The subscription returned to
            // Create stops that run when the subscriber disposes of it.
            return Observable.Create<State>(observer =>
            {
                // CatchIgnore swallows the exception once the handler has emitted a state, so
                // subscribers never get OnError. Completed is emitted only when the last step
                // yields a value.
                return this.LoginGameServers(observer, token)
                    .CatchIgnore((Exception e) =>
                {
                    OnRecieveLoginError(observer, e);
                })
                    .Subscribe(_ =>
                {
                    observer.OnNext(State.Completed);
                    observer.OnCompleted();
                });
            });
        }

        public IObservable<LinkLoginResultArgs> LoginToLinkServer()
        {
            LinkLoginResultArgs? linkLoginResultArgs = null;
            // The flag bridges the callback-style LinkAuth API into an observable.
            ReactiveProperty<bool> loginResult = new ReactiveProperty<bool>(false);
            LinkAuth.LoginToLinkServer((result, token) =>
            {
                linkLoginResultArgs = new LinkLoginResultArgs { result = result, token = token };
                loginResult.Value = true;
            });

            // ReactiveProperty sends its current value to each new subscriber, so the result is
            // still seen if the callback ran before this subscription. Where and First take the
            // first true value and then end. The nullable is set before the flag turns true, so
            // GetValueOrDefault returns the callback's values.
            return loginResult
                .Where(result => result)
                .First()
                .Select(_ => linkLoginResultArgs.GetValueOrDefault());
        }

        IObservable<IObserver<State>> LoginGameServers(IObserver<State> observer, string token)
        {
            // Order matters here. ConnectWithChatServer and LoadFromCacheServer read
            // loginResponseData, which ConnectWithApiServer stores. ContinueWith starts each step
            // only after the previous one has produced its value.
            return SendDeleteAccountRequest(observer, token)
                .ContinueWith(_ => ConnectWithApiServer(observer, token))
                .ContinueWith(SendChangePlayerNameRequest)
                .ContinueWith(SyncTimeWithNtp)
                .ContinueWith(ConnectWithChatServer)
                .ContinueWith(LoadFromCacheServer)
                .ContinueWith(LoadCommonResources);
        }

        IObservable<IObserver<State>> SendDeleteAccountRequest(IObserver<State> observer, string token)
        {
            bool shouldDelete = false;
            SceneShared.Instance.TryGetValue(SceneSharedKey.DebugCharacterReset, out shouldDelete);
            // The flag is cleared right after reading, so one setting causes at most one delete
            // request.
            SceneShared.Instance.Set(SceneSharedKey.DebugCharacterReset, false);
            if (!shouldDelete) return Observable.Return(observer);

            var request = new DebugDeleteAccountRequest() { LinkSessionToken = token };
            return request
                .Send()
                .Select(_ =>
                {
                    observer.OnNext(State.DoneDeleteAccount);
                    return observer;
                });
        }

        IObservable<IObserver<State>> ConnectWithApiServer(IObserver<State> observer, string token)
        {
            var request = new LoginRequest()
            {
                LinkSessionToken = token,
                OsType = Platform.OSType()
            };
            return request.Send().Select(res =>
                    {
                        // The response is stored first because Reconnected, the public properties
                        // and the later chat and cache steps all read it.
                        this.loginResponseData = res.response;

                        this.SetSessionToken(res.response.Token);
                        this.SetPersonalData(res.response.Account, res.response.MissionAchieved, res.response.AchievedMissionCount);
                        observer.OnNext(State.ConnectedWithApiServer);
                        if (Reconnected)
                        {
                            // This is sent after ConnectedWithApiServer, so subscribers see the
                            // two states in that order.
                            observer.OnNext(State.Reconnected);
                        }
                        
                        return observer;
                    });
        }

        IObservable<IObserver<State>> SendChangePlayerNameRequest(IObserver<State> observer)
        {
            bool isSkippedTutorial;
            SceneShared.Instance.TryGetValue(SceneSharedKey.TutorialSkip, out isSkippedTutorial);
            // The rename runs only when the tutorial was skipped. It sends the locally saved user
            // name, or an empty string if none is saved.
            if (!isSkippedTutorial) return Observable.Return(observer);

            string name;
            name = ClientSaveData.GetString(ClientSaveDataKey.UserName, string.Empty);
            var request = new ChangeAccountNameRequest() { Name = name };
            return request
                .Send()
                .Select(res =>
                {
                    // The player is re-initialised from the account the server returns, so the
                    // local name matches the server's.
                    SetAccountData(res.response.Account);
                    return observer;
                });
        }

        IObservable<IObserver<State>> SyncTimeWithNtp(IObserver<State> observer)
        {
            return TimeSynchronizer
                .Syncronize()
                .Select(_ =>
                    {
                        observer.OnNext(State.SyncedTimeWithNtpServer);
                        return observer;
                    });
        }

        IObservable<IObserver<State>> ConnectWithChatServer(IObserver<State> observer)
        {
            string playerId = Player.Instance.PlayerID.ToString();
            IReadOnlyReactiveProperty<string> playerName = Player.Instance.PlayerName;
            // The chat connection details come from the API login response.
            Network.Rpc.Chat chat = loginResponseData.Chat;
            return ChatController.Instance
                .Connect(
                    playerId,
                    playerName,
                    chat.Address,
                    chat.ServiceName,
                    chat.UserName,
                    chat.Password
                )
                .Select(_ =>
                    {
                        observer.OnNext(State.ConnectedWithChatServer);
                        return observer;
                    });
        }

        IObservable<IObserver<State>> LoadCommonResources(IObserver<State> observer)
        {
            return SoundLoader.LoadCommonData()
                .Select(_ =>
                {
                    observer.OnNext(State.LoadedWithCommonResources);
                    return observer;
                });
        }

        IObservable<IObserver<State>> LoadFromCacheServer(IObserver<State> observer)
        {
            // Title data is always loaded, and lobby data is added when reconnecting. WhenAll
            // emits once every load has finished, so LoadedWithSettings comes after both.
            List<IObservable<Unit>> loadProcesses = new List<IObservable<Unit>>()
            {
                Singleton<Locator>.Instance.LoadForTitle()
            };
            if (Reconnected)
            {
                loadProcesses.Add(Singleton<Locator>.Instance.LoadForLobby());
            }
            return Observable.WhenAll(loadProcesses)
                .Select(_ =>
                    {
                        observer.OnNext(State.LoadedWithSettings);
                        return observer;
                    });
        }
    }
}
