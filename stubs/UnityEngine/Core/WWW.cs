// Stand-in for UnityEngine.WWW: a real HTTP GET/POST (HttpClient) started by the constructor; isDone turns true when the reply is in; a non-2xx reply sets error to "<code> <reason>".
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
	// partial: the asset-bundle stand-in adds WWW.assetBundle in its own file.
	public partial class WWW : CustomYieldInstruction, IDisposable
	{
		readonly string m_Url;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_IsDone;
		byte[] m_Bytes;
		string m_Error;
		Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			var sendHeaders = headers == null ? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) : new Dictionary<string, string>(headers, StringComparer.OrdinalIgnoreCase);
			if (postData != null && !sendHeaders.ContainsKey("Content-Type")) sendHeaders["Content-Type"] = "application/x-www-form-urlencoded";
			HttpTransport.Send(url, postData != null ? "POST" : "GET", postData, sendHeaders, 0, m_Cancel.Token, OnReply);
		}

		void OnReply(HttpTransport.Reply reply)
		{
			m_Bytes = reply.Body ?? new byte[0];
			if (reply.NetworkError != null) m_Error = reply.NetworkError;
			else
			{
				var headers = new Dictionary<string, string>(reply.Headers, StringComparer.OrdinalIgnoreCase);
				headers["STATUS"] = "HTTP/" + reply.Version + " " + reply.Status + " " + reply.Reason;
				m_ResponseHeaders = headers;
				if (reply.Status < 200 || reply.Status >= 300) m_Error = reply.Status + " " + reply.Reason;
			}
			m_IsDone = true;
		}

		public string url { get { return m_Url; } }

		public bool isDone { get { return m_IsDone; } }

		/// <summary>
		/// Here progress only jumps from 0 to 1 when the reply arrives, whereas Unity's WWW reports
		/// how far the download has gone between 0 and 1.
		/// </summary>
		public float progress { get { return m_IsDone ? 1f : 0f; } }

		public string error { get { return m_IsDone ? m_Error : null; } }

		public byte[] bytes { get { return m_IsDone ? m_Bytes : new byte[0]; } }

		public string text { get { return m_IsDone ? TextAsset.DecodeText(m_Bytes) : ""; } }

		public Dictionary<string, string> responseHeaders { get { return m_IsDone ? m_ResponseHeaders : new Dictionary<string, string>(); } }

		public override bool keepWaiting { get { return !m_IsDone; } }

		public void Dispose()
		{
			if (!m_IsDone) m_Cancel.Cancel();
		}
	}
}
