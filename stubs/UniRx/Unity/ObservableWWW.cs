// Stand-in for UniRx.ObservableWWW (GetWWW, PostWWW) and UniRx.WWWErrorException: a UnityEngine.WWW polled each frame by a coroutine on the dispatcher.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using UnityEngine;

namespace UniRx
{
	public static class ObservableWWW
	{
		public static IObservable<WWW> GetWWW(string url, Dictionary<string, string> headers = null)
		{
			return Observable.FromCoroutine<WWW>((observer, cancellation) =>
				Fetch(new WWW(url, (byte[])null, headers ?? new Dictionary<string, string>()), observer, cancellation));
		}

		public static IObservable<WWW> PostWWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			return Observable.FromCoroutine<WWW>((observer, cancellation) =>
				Fetch(new WWW(url, postData, headers ?? new Dictionary<string, string>()), observer, cancellation));
		}

		static IEnumerator Fetch(WWW www, IObserver<WWW> observer, CancellationToken cancellation)
		{
			try
			{
				while (!www.isDone && !cancellation.IsCancellationRequested) yield return null;
				if (cancellation.IsCancellationRequested) yield break;
				if (!string.IsNullOrEmpty(www.error))
				{
					observer.OnError(new WWWErrorException(www));
				}
				else
				{
					observer.OnNext(www);
					observer.OnCompleted();
				}
			}
			finally
			{
				www.Dispose();
			}
		}
	}

	public class WWWErrorException : Exception
	{
		public string RawErrorMessage { get; private set; }
		public bool HasResponse { get; private set; }
		public HttpStatusCode StatusCode { get; private set; }
		public Dictionary<string, string> ResponseHeaders { get; private set; }

		// The status code is read from the front of WWW.error ("404 Not Found").
		internal WWWErrorException(WWW www)
			: base(www.error)
		{
			RawErrorMessage = www.error;
			ResponseHeaders = www.responseHeaders ?? new Dictionary<string, string>();
			var parts = RawErrorMessage.Split(' ', ':');
			int code;
			if (parts.Length != 0 && int.TryParse(parts[0], out code))
			{
				HasResponse = true;
				StatusCode = (HttpStatusCode)code;
			}
		}

		/// <summary>
		/// Gives only the raw error message. The UniRx exception also keeps the response body as
		/// Text, which this stub does not keep, and appends that body when there is one.
		/// </summary>
		public override string ToString()
		{
			return RawErrorMessage;
		}
	}
}
