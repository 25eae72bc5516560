/*
 * Sends web API calls one at a time. Send wraps each request in a queued action plus a cancel
 * handle keyed by a new id. SendNext runs one queued action at a time and starts the next only
 * when the current one finishes or is aborted. The sending flag is true while an action is in
 * flight, so Send starts the queue itself only when it is idle.
 */
using System;
using System.Collections.Generic;
using UniRx;
using Galvezo.Network.Rpc;
using Galvezo.UI;

namespace Galvezo.Api
{
    /// <summary>
    /// WebAPIの送信窓口
    /// リクエストは一つずつ送った順に送信し（呼び出し側は前のリクエストの結果が先に返ることを前提にしている）、
    /// 結果はメインスレッド（フレーム）上でコールバックに返す
    /// </summary>
    public static class Requester
    {
        // 通信中・送信待ちのリクエスト（AbortRequestで中断する）
        static readonly Dictionary<int, IDisposable> requests = new Dictionary<int, IDisposable>();

        // 送信待ちのリクエスト
        static readonly Queue<Action> waiting = new Queue<Action>();

        static bool sending = false;

        static int lastRequestId = 0;

        /// <summary>
        /// リクエストを送信し、中断用のIDを返す
        /// </summary>
        /// <param name="UniqueUI">通信中は画面を暗転(Darken)して他の操作を受け付けない</param>
        /// <param name="isDisplayUnconnectedDialog">サーバーに接続できなかった時に通信エラーダイアログを表示する</param>
        public static int Send<T>(WebAPIRequest<T> request, Action<T> onSuccess, Action<RpcErrorException> onError = null,
            bool UniqueUI = false, bool isDisplayUnconnectedDialog = false) where T : class
        {
            // Ids start at 1 and increase with each call.
            int id = ++lastRequestId;

            if (UniqueUI)
            {
                Darken.Instance.Push();
            }

            bool finished = false;
            bool started = false;
            IDisposable subscription = null;
            // The finished flag lets this run at most once, so Darken.Pop matches the Push exactly
            // once and the queue advances once, whether completion or abort comes first.
            Action finish = () =>
            {
                if (finished)
                {
                    return;
                }
                finished = true;
                requests.Remove(id);
                if (UniqueUI)
                {
                    Darken.Instance.Pop();
                }
                // An aborted request that never started must not advance the queue here; its
                // queued action does that when it is dequeued.
                if (started)
                {
                    SendNext();
                }
            };

            requests[id] = Disposable.Create(() =>
            {
                if (subscription != null)
                {
                    subscription.Dispose();
                }
                finish();
            });

            waiting.Enqueue(() =>
            {
                if (finished)
                {
                    SendNext();
                    return;
                }
                started = true;
                // finish runs before the callbacks, so the next queued request is already
                // dispatched when onSuccess or onError runs.
                subscription = request.Send().Subscribe(
                response =>
                {
                    finish();
                    if (onSuccess != null)
                    {
                        onSuccess(response);
                    }
                },
                error =>
                {
                    finish();
                    if (isDisplayUnconnectedDialog && error is WWWErrorException)
                    {
                        Controller.Instance.ServerErrorDialogBuilder.ShowApiConnectionError();
                    }
                    // サーバーからのエラー以外（接続失敗など）は null を渡す
                    if (onError != null)
                    {
                        onError(error as RpcErrorException);
                    }
                });
            });
            if (!sending)
            {
                SendNext();
            }

            return id;
        }

        static void SendNext()
        {
            // sending stays true while an action runs; when the queue empties it turns false,
            // letting the next Send start immediately.
            sending = waiting.Count > 0;
            if (sending)
            {
                waiting.Dequeue()();
            }
        }

        /// <summary>
        /// 通信中のリクエストを中断する（コールバックは呼ばれない）
        /// </summary>
        public static void AbortRequest(int id)
        {
            IDisposable request;
            if (requests.TryGetValue(id, out request))
            {
                request.Dispose();
            }
        }
    }
}
