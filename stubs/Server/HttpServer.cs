// Stand-in helper, no game counterpart: an HttpListener on one host and port that answers each request through a handler on the thread pool.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Galvezo.Server
{
    internal sealed class HttpReply
    {
        public int Status = 200;
        public byte[] Body = new byte[0];
        public string ContentType = "application/octet-stream";

        public static HttpReply Ok(byte[] body, string contentType)
        {
            return new HttpReply { Body = body, ContentType = contentType };
        }

        public static HttpReply Error(int status, string message)
        {
            return new HttpReply { Status = status, Body = Encoding.UTF8.GetBytes(message ?? ""), ContentType = "text/plain" };
        }
    }

    internal sealed class HttpServer
    {
        readonly HttpListener m_Listener = new HttpListener();
        readonly Func<HttpListenerRequest, byte[], HttpReply> m_Handler;
        readonly string m_Name;

        public HttpServer(string name, string host, int port, Func<HttpListenerRequest, byte[], HttpReply> handler)
        {
            m_Name = name;
            m_Handler = handler;
            m_Listener.Prefixes.Add("http://" + host + ":" + port + "/");
            m_Listener.Start();
            new Thread(Listen) { IsBackground = true, Name = name }.Start();
        }

        public void Stop()
        {
            try { m_Listener.Close(); } catch (ObjectDisposedException) { }
        }

        void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = m_Listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpReply reply;
            try
            {
                byte[] body;
                using (var buffer = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(buffer);
                    body = buffer.ToArray();
                }
                reply = m_Handler(context.Request, body) ?? HttpReply.Error(404, "not found");
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[" + m_Name + "] " + context.Request.Url.AbsolutePath + ": " + e);
                reply = HttpReply.Error(500, e.Message);
            }
            try
            {
                var response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = reply.ContentType;
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                response.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }
    }
}
