using System;
using System.Collections.Generic;
using UniRx;
using Galvezo.Network.Rpc;
using Galvezo.UI;

namespace Galvezo.Api
{
    /// <summary>
    /// WebAPIの送信窓口
    /// 結果はメインスレッド（フレーム）上でコールバックに返す
    /// </summary>
    public static class Requester
    {
        // 通信中のリクエスト（AbortRequestで中断する）
        static readonly Dictionary<int, IDisposable> requests = new Dictionary<int, IDisposable>();

        static int lastRequestId = 0;

        /// <summary>
        /// リクエストを送信し、中断用のIDを返す
        /// </summary>
        /// <param name="UniqueUI">通信中は画面を暗転(Darken)して他の操作を受け付けない</param>
        /// <param name="isDisplayUnconnectedDialog">サーバーに接続できなかった時に通信エラーダイアログを表示する</param>
        public static int Send<T>(WebAPIRequest<T> request, Action<T> onSuccess, Action<RpcErrorException> onError = null,
            bool UniqueUI = false, bool isDisplayUnconnectedDialog = false) where T : class
        {
            int id = ++lastRequestId;

            if (UniqueUI)
            {
                Darken.Instance.Push();
            }

            bool finished = false;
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
            };

            IDisposable subscription = request.Send().Subscribe(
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

            if (!finished)
            {
                requests[id] = Disposable.Create(() =>
                {
                    subscription.Dispose();
                    finish();
                });
            }

            return id;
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
