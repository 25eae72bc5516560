// A line in the host's log for each HTTP exchange the game makes (API, Link, cache and asset-bundle stand-ins),
// read from HttpClient's diagnostic events, so the printed log shows each step of the start and the login.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;

namespace Galvezo.Host
{
    public sealed class HttpLog : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static HttpLog s_Instance;

        /// <summary>Starts logging (once per process).</summary>
        public static void Start()
        {
            if (s_Instance != null) return;
            s_Instance = new HttpLog();
            DiagnosticListener.AllListeners.Subscribe(s_Instance);
        }

        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this, name => name == "System.Net.Http.Response");
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> pair)
        {
            var property = pair.Value == null ? null : pair.Value.GetType().GetProperty("Response");
            var response = property == null ? null : property.GetValue(pair.Value) as HttpResponseMessage;
            if (response == null || response.RequestMessage == null) return;
            var request = response.RequestMessage;
            Console.WriteLine("[Host] http " + request.Method + " " + request.RequestUri.Port + " " + request.RequestUri.AbsolutePath + " -> " + (int)response.StatusCode);
        }

        void IObserver<DiagnosticListener>.OnCompleted() { }
        void IObserver<DiagnosticListener>.OnError(Exception error) { }
        void IObserver<KeyValuePair<string, object>>.OnCompleted() { }
        void IObserver<KeyValuePair<string, object>>.OnError(Exception error) { }
    }
}
