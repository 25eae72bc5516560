// Stand-in for UnityEngine.Networking (UnityWebRequest, UnityWebRequestAsyncOperation, DownloadHandler(Buffer), UploadHandler(Raw)): real HTTP through HttpClient, done when the reply is in.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public enum Result
		{
			InProgress = 0,
			Success = 1,
			ConnectionError = 2,
			ProtocolError = 3,
			DataProcessingError = 4,
		}

		readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		Dictionary<string, string> m_ResponseHeaders;
		UnityWebRequestAsyncOperation m_Operation;
		volatile bool m_IsDone;
		long m_ResponseCode;
		string m_Error;
		Result m_Result = Result.InProgress;

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
		}

		public string url { get; set; }
		public string method { get; set; }
		public int timeout { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }

		public void SetRequestHeader(string name, string value) { m_RequestHeaders[name] = value; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
			m_Operation = new UnityWebRequestAsyncOperation(this);
			var headers = new Dictionary<string, string>(m_RequestHeaders, StringComparer.OrdinalIgnoreCase);
			byte[] body = uploadHandler != null ? uploadHandler.m_Data : null;
			if (body != null && uploadHandler.contentType != null && !headers.ContainsKey("Content-Type")) headers["Content-Type"] = uploadHandler.contentType;
			HttpTransport.Send(url, method, body, headers, timeout, m_Cancel.Token, OnReply);
			return m_Operation;
		}

		void OnReply(HttpTransport.Reply reply)
		{
			if (reply.NetworkError != null)
			{
				m_Error = reply.NetworkError;
				m_Result = Result.ConnectionError;
			}
			else
			{
				m_ResponseCode = reply.Status;
				m_ResponseHeaders = reply.Headers;
				if (downloadHandler != null) downloadHandler.ReceiveData(reply.Body);
				if (reply.Status >= 400)
				{
					m_Error = "HTTP/" + reply.Version + " " + reply.Status + " " + reply.Reason;
					m_Result = Result.ProtocolError;
				}
				else m_Result = Result.Success;
			}
			m_IsDone = true;
			m_Operation.Finish();
		}

		public bool isDone { get { return m_IsDone; } }
		public long responseCode { get { return m_ResponseCode; } }
		public string error { get { return m_IsDone ? m_Error : null; } }
		public Result result { get { return m_IsDone ? m_Result : Result.InProgress; } }
		public bool isNetworkError { get { return result == Result.ConnectionError; } }
		public bool isHttpError { get { return result == Result.ProtocolError; } }
		/// <summary>
		/// Jumps from 0 to 1 when the reply is in, while Unity reports progress as the bytes
		/// arrive.
		/// </summary>
		public float downloadProgress { get { return m_IsDone ? 1f : 0f; } }

		public string GetResponseHeader(string name)
		{
			string value;
			return m_ResponseHeaders != null && m_ResponseHeaders.TryGetValue(name, out value) ? value : null;
		}

		public Dictionary<string, string> GetResponseHeaders()
		{
			return m_ResponseHeaders == null ? null : new Dictionary<string, string>(m_ResponseHeaders);
		}

		public void Abort()
		{
			if (!m_IsDone) m_Cancel.Cancel();
		}

		public void Dispose()
		{
			Abort();
			if (downloadHandler != null) downloadHandler.Dispose();
			if (uploadHandler != null) uploadHandler.Dispose();
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

		public UnityWebRequest webRequest { get; private set; }
	}

	public class DownloadHandler : IDisposable
	{
		internal byte[] m_Data;

		// Where a finished request hands the reply body; a handler that builds something else from it overrides this.
		internal virtual void ReceiveData(byte[] data) { }

		public bool isDone { get { return m_Data != null; } }

		public byte[] data { get { return GetData(); } }

		public string text { get { return GetText(); } }

		protected virtual byte[] GetData() { return m_Data; }

		protected virtual string GetText()
		{
			var bytes = GetData();
			return bytes == null ? null : TextAsset.DecodeText(bytes);
		}

		public virtual void Dispose() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
		public DownloadHandlerBuffer() { }

		internal override void ReceiveData(byte[] data) { m_Data = data ?? new byte[0]; }
	}

	public class UploadHandler : IDisposable
	{
		internal byte[] m_Data;

		public string contentType { get; set; }

		public virtual void Dispose() { }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { m_Data = data; }
	}
}
