/*
 * Opens connections to the action server and the lobby server, and returns an observable that
 * yields the connected session. Each request subscribes to the session class's static
 * connection-result event, constructs a session, and takes the first result. A null exception
 * means success and yields the session's Instance, while any other result becomes an error.
 * Connect adds delayed retries and hands a final failure to a callback; the lobby request's
 * callback shows a server error dialog.
 */
using Galvezo.UI;
using SolteRex;
using System;
using UniRx;
using ActionSession = Galvezo.Network.ActionServer.Session;
using LobbySession = Galvezo.Network.LobbyServer.Session;
namespace Galvezo.Scene
{
    /// <summary>
    /// リアルタイム通信をするサーバーへの接続クラス
    /// </summary>
    public static class ConnectRealTimeServer
    {
        /// <summary>
        /// ActionServerへの接続要求
        /// </summary>
        /// <param name="ipaddr">Ipアドレス</param>
        /// <param name="port">ポート番号</param>
        /// <param name="onError">接続失敗時の処理</param>
        public static IObservable<ActionSession> ConnectToActionServer(string ipaddr, int port, System.Action<Exception> onError)
        {
            var connectRequest = Observable
                .FromEvent<Exception>
                (
                    (e) =>
                    {
                        // The handler is attached before the session is constructed, so a result
                        // raised during construction is still observed.
                        ActionSession.onConnectionResult += e;
                        // The session object is not kept here; the result is read back later
                        // through ActionSession.Instance.
                        new ActionSession(ipaddr, port);
                    },
                    (e) =>
                    {
                        // Removed when the subscription ends, which First triggers after one
                        // result.
                        ActionSession.onConnectionResult -= e;
                    }
                ).First().ContinueWith(e =>
                {
                    // A null exception means success.
                    return e != null ? Observable.Throw<ActionSession>(e) : Observable.Return(ActionSession.Instance);
                });
            return Connect(connectRequest, onError);
        }

        /// <summary>
        /// LobbyServerへの接続要求
        /// </summary>
        /// <param name="ipaddr">Ipアドレス</param>
        /// <param name="port">ポート番号</param>
        public static IObservable<LobbySession> ConnectToLobbyServer(string ipaddr, int port)
        {
            var connectRequest = Observable
                .FromEvent<Exception>
                (
                    (e) =>
                    {
                        LobbySession.onConnectionResult += e;
                        // Same pattern as the action server, using the lobby session's static
                        // event and Instance.
                        new LobbySession(ipaddr, port);
                    },
                    (e) =>
                    {
                        LobbySession.onConnectionResult -= e;
                    }
                ).First().ContinueWith(e =>
                {
                    return e != null ? Observable.Throw<LobbySession>(e) : Observable.Return(LobbySession.Instance);
                });
            return Connect(connectRequest, e =>
            {
                // Any final failure shows the lobby connection error dialog; its close callback
                // does nothing.
                Controller.Instance.ServerErrorDialogBuilder.ShowLobbyServerConnectionError(() => { });
            });
        }

        /// <summary>
        /// Every retry resubscribes to connectRequest, which constructs a new session.
        /// </summary>
        static IObservable<T> Connect<T>(IObservable<T> connectRequest, System.Action<Exception> onError) where T : CTcpClientMgr
        {
            return Observable.Create<T>((observer) =>
            {
                // On error, it resubscribes after a 5-second delay, with the retry count limited
                // to 5. A failure that remains is passed to onError, and CatchIgnore then
                // completes the sequence, so the subscriber sees completion without a session
                // rather than an error.
                return connectRequest.OnErrorRetry((Exception _) => { }, 5, TimeSpan.FromSeconds(5))
                    .CatchIgnore((Exception e) => { onError.Invoke(e); })
                    .Subscribe(observer.OnNext, observer.OnError, observer.OnCompleted);
            });

        }
    } // ConnectRealTimeServer
} // Galvezo.Scene
