// Stand-in engine bookkeeping (no Unity counterpart): the real HTTP (System.Net.Http.HttpClient) and file:// reads behind WWW and UnityWebRequest, run off the main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	internal static class HttpTransport
	{
		internal sealed class Reply
		{
			internal long Status;
			internal string Reason = "";
			internal string Version = "1.1";
			internal byte[] Body;
			internal readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			internal string NetworkError;   // set when no HTTP reply came
			internal bool TimedOut;
		}

		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler
		{
			UseProxy = false,
			UseCookies = false,
			AllowAutoRedirect = true,
			AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
		}) { Timeout = Timeout.InfiniteTimeSpan };

		static readonly HashSet<string> s_ContentHeaders = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			"Content-Type", "Content-Length", "Content-Encoding", "Content-Language", "Content-MD5", "Content-Disposition", "Content-Range", "Expires", "Last-Modified", "Allow",
		};

		// Sends the request in the background; done(reply) is called on a worker thread.
		internal static void Send(string url, string method, byte[] body, IEnumerable<KeyValuePair<string, string>> headers, int timeoutSeconds, CancellationToken cancel, Action<Reply> done)
		{
			var headerList = headers == null ? new List<KeyValuePair<string, string>>() : new List<KeyValuePair<string, string>>(headers);
			Task.Run(async () =>
			{
				Reply reply;
				try { reply = await SendAsync(url, method, body, headerList, timeoutSeconds, cancel).ConfigureAwait(false); }
				catch (Exception e) { reply = new Reply { NetworkError = Message(e) }; }
				done(reply);
			});
		}

		static string Message(Exception e)
		{
			while (e.InnerException != null && (e is HttpRequestException || e is AggregateException)) e = e.InnerException;
			return e.Message;
		}

		static async Task<Reply> SendAsync(string url, string method, byte[] body, List<KeyValuePair<string, string>> headers, int timeoutSeconds, CancellationToken cancel)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) return new Reply { NetworkError = "Malformed URL: " + url };
			if (uri.IsFile)
			{
				if (!File.Exists(uri.LocalPath)) return new Reply { NetworkError = "Cannot open file: " + uri.LocalPath };
				return new Reply { Status = 200, Reason = "OK", Body = File.ReadAllBytes(uri.LocalPath) };
			}

			var request = new HttpRequestMessage(new HttpMethod(method), uri);
			if (body != null) request.Content = new ByteArrayContent(body);
			foreach (var h in headers)
			{
				if (s_ContentHeaders.Contains(h.Key))
				{
					if (request.Content != null)
					{
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
				else
				{
					request.Headers.Remove(h.Key);
					request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			}

			using (var timeout = timeoutSeconds > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds)) : new CancellationTokenSource())
			using (var linked = CancellationTokenSource.CreateLinkedTokenSource(cancel, timeout.Token))
			{
				try
				{
					using (var response = await s_Client.SendAsync(request, HttpCompletionOption.ResponseContentRead, linked.Token).ConfigureAwait(false))
					{
						var reply = new Reply
						{
							Status = (long)response.StatusCode,
							Reason = response.ReasonPhrase ?? "",
							Version = response.Version.ToString(2),
							Body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false),
						};
						foreach (var h in response.Headers) reply.Headers[h.Key] = string.Join(", ", h.Value);
						foreach (var h in response.Content.Headers) reply.Headers[h.Key] = string.Join(", ", h.Value);
						return reply;
					}
				}
				catch (OperationCanceledException)
				{
					if (timeout.IsCancellationRequested) return new Reply { NetworkError = "Request timeout", TimedOut = true };
					return new Reply { NetworkError = "Request aborted" };
				}
			}
		}
	}
}
