/*
 * Sends MessagePack requests through UniRx's ObservableWWW and exposes each reply as a typed
 * observable. On each subscription, Send refreshes the shared headers from SceneShared, builds the
 * URL as baseUri plus the request's Uri, and checks the reply for a server error before
 * deserializing it. Every failure goes through HandleToError, which logs it or shows a dialog and
 * then passes it on to the subscriber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using Galvezo.Utility;
using Galvezo.UI;

namespace Galvezo.Network.Rpc {
    using Environment = System.Environment;
    public class RequestSender {
        /// <summary>
        /// Joined to each request Uri by plain string concatenation, with no separator added.
        /// </summary>
        private readonly string baseUri = string.Empty;

        private static readonly string SessionTokenKey = "X-Five-Session-Token";

        static readonly string MasterVersionKey = "MASTER-VERSION";

        /// <summary>
        /// CreateObservableWWW adds or overwrites the session and master-version entries through
        /// the indexer, so repeated sends update them rather than duplicate them.
        /// </summary>
        private readonly Dictionary<string, string> requestHeader = 
            new Dictionary<string, string>() {
                { "Accept", "application/x-msgpack" },
                { "Content-Type", "application/x-msgpack" }
            };

        public RequestSender(string baseUri) {
            this.baseUri = baseUri;
        }

        private IObservable<WWW> CreateObservableWWW(IWebAPIRequest request) {
            if (SceneShared.Instance.HasKey(SceneSharedKey.SessionToken))
            {
                requestHeader[SessionTokenKey] = SceneShared.Instance.Get<string>(SceneSharedKey.SessionToken);
            }
            if (SceneShared.Instance.HasKey(SceneSharedKey.MasterVersion))
            {
                requestHeader[MasterVersionKey] = SceneShared.Instance.Get<string>(SceneSharedKey.MasterVersion);
            }

            // Only Get and Post are mapped: Get sends headers only, while Post also sends the
            // request's Serialized bytes as the body.
            switch (request.Method) {
                case HTTPMethod.Get:
                    return ObservableWWW.GetWWW(baseUri + request.Uri, requestHeader);
                case HTTPMethod.Post:
                    return ObservableWWW.PostWWW(baseUri + request.Uri, request.Serialized, requestHeader);
            }

            return null;
        }

        public IObservable<ResponseType> Send<ResponseType>(WebAPIRequest<ResponseType> request) where ResponseType : class {
            // Nothing is sent until subscription, and each subscription issues a new request;
            // returning the inner subscription lets disposal reach it.
            return Observable.Create<ResponseType>(observer => {
                return CreateObservableWWW(request)
                    .Select(x => {
                        // The reply is first read as an error envelope; non-null Content means a
                        // server-side failure, and throwing here routes it to HandleToError.
                        // Otherwise the same bytes are deserialized again as the response type.
                        var error = MsgPack.MsgPackSerializer.Deserialize<RpcErrorResponse>(x.bytes);
                        if (error.Content != null) {
                            throw new RpcErrorException(error);
                        }
                        return MsgPack.MsgPackSerializer.Deserialize<ResponseType>(x.bytes);
                    })
                    .Subscribe(observer.OnNext, e => HandleToError(observer, e, request.Uri), observer.OnCompleted);
            });
        }

        /// <summary>
        /// Each branch only logs or shows a dialog; the final OnError still reaches the subscriber
        /// in every case, so callers must handle the error themselves.
        /// </summary>
        private void HandleToError<ResponseType>(IObserver<ResponseType> observer, Exception e, string requestUri) {
            if (e is TimeoutException) {
                Debug.LogErrorFormat("{0}{1}{2}", e.Message, Environment.NewLine, e.StackTrace);
                Controller.Instance.ServerErrorDialogBuilder.ShowApiTimeoutError();
            } else if (e is WWWErrorException ) {
                var error = (WWWErrorException)e;

                Debug.LogErrorFormat("uri: {0}, error: {1}", baseUri + requestUri, error.RawErrorMessage);

                if (error.HasResponse) {
                    Debug.LogError(error.StatusCode);
                }
                foreach (var r in error.ResponseHeaders) {
                    Debug.LogError(r.Key + ":" + r.Value);
                }
            } else if (e is RpcErrorException) {
                var error = (RpcErrorException)e;

                ShowRequestErrorMessage(requestUri, error.Response.Content.Code, error.Response.Content.Debug);
            } else {
                Debug.LogErrorFormat("{0}{1}{2}", e.Message, Environment.NewLine, e.StackTrace);
            }

            observer.OnError(e);
        }

        private void ShowRequestErrorMessage(string requestUri, string errorCode, string debug) {

            // The login request shows no dialog and logs nothing here; HandleToError still
            // forwards its error.
            if(requestUri == "/login")
            {
                return;
            }

            switch (errorCode) {
                case "master_version":
                    Controller.Instance.ServerErrorDialogBuilder.ShowMasterVersionDifferentError();
                    break;
                case "service_unavailable":
                    Controller.Instance.ServerErrorDialogBuilder.ShowApiMaintananceError();
                    break;
                case "disabled_user":
                    Controller.Instance.ServerErrorDialogBuilder.ShowApiDisabledUserError();
                    break;
                default:
                    Debug.LogErrorFormat("uri: {0}, code: {1}, debug: {2}", baseUri + requestUri, errorCode, debug);
                    break;
            }
        }
    } 
}
