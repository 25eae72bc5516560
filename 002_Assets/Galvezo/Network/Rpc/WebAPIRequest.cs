/*
 * Base for typed API calls: subclasses supply the path, HTTP method and body, and Send builds a
 * new RequestSender on the configured API host for each call, returning its deferred observable.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UniRx;
using Galvezo.Utility;

namespace Galvezo.Network.Rpc {
    public abstract class WebAPIRequest<ResponseType> : IWebAPIRequest where ResponseType : class {

        public abstract string Uri { get; }
        public abstract HTTPMethod Method { get; }
        public abstract byte[] Serialized { get; }
        
        protected WebAPIRequest() { }

        public IObservable<ResponseType> Send() {
            RequestSender sender = new RequestSender(Utility.Config.NetworkHost.ApiUri);
            return sender.Send(this);
        }
    }
}
