/*
 * Fetches a settings text over HTTP GET and emits it as one string: the URL is fixed at
 * construction, and Send wraps a coroutine that issues the request with a 20-second timeout.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UniRx;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.CacheServer {
  public class SingleRequestSender {
    private string url;

    public SingleRequestSender(string baseUri, string jsonPath) {
      url = baseUri + "settings/" + jsonPath;
    }

    public SingleRequestSender(string host, uint port, string jsonPath) {
      url = string.Format("http://{0}:{1}/settings/{2}", host, port, jsonPath);
    }

    public IObservable<string> Send() {
      return Observable.FromCoroutine<string>((observer) => LoadCoroutine(observer));
    }

    private IEnumerator LoadCoroutine(IObserver<string> observer) {
      UnityWebRequest req = UnityWebRequest.Get(url);
      req.timeout = 20;

      yield return req.SendWebRequest();

      // A failed request is only logged, so subscribers get OnCompleted with no value and no
      // OnError.
      if (!string.IsNullOrEmpty(req.error)) {
        Debug.LogError(req.error);
      } else {
        observer.OnNext(req.downloadHandler.text);
      }

      observer.OnCompleted();
    }
  }
}
