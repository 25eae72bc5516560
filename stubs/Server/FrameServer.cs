// Stand-in helper, no game counterpart: a TCP server speaking SolteRex.CTcpClientMgr's frames ([body length int32 BE][message id int32 BE][msgpack body]), with "accepted" (id 0) on connect and a heartbeat (id 1) every 3 s.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SolteRex;

namespace Galvezo.Server
{
    internal sealed class FrameConnection
    {
        readonly TcpClient m_Client;
        readonly NetworkStream m_Stream;
        readonly object m_WriteLock = new object();

        public FrameConnection(TcpClient client, uint networkId)
        {
            m_Client = client;
            m_Client.NoDelay = true;
            m_Stream = client.GetStream();
            NetworkId = networkId;
        }

        public uint NetworkId { get; private set; }

        /// <summary>Set once the client's LoginRequest carried the right token.</summary>
        public bool LoggedIn { get; set; }

        public string PlayerId { get; set; }

        public bool Closed { get; private set; }

        public void Send(int messageId, byte[] body)
        {
            var frame = new byte[CTcpClientMgr.HeaderSize + body.Length];
            CTcpClientMgr.WriteInt32(frame, 0, body.Length);
            CTcpClientMgr.WriteInt32(frame, 4, messageId);
            Buffer.BlockCopy(body, 0, frame, CTcpClientMgr.HeaderSize, body.Length);
            lock (m_WriteLock)
            {
                if (Closed) return;
                try { m_Stream.Write(frame, 0, frame.Length); }
                catch (Exception) { Close(); }
            }
        }

        /// <summary>Sends a message given as the Boxers' positional arrays.</summary>
        public void Send(int messageId, object boxed)
        {
            Send(messageId, MsgPackEncoder.Encode(boxed));
        }

        public void Close()
        {
            lock (m_WriteLock)
            {
                if (Closed) return;
                Closed = true;
            }
            try { m_Client.Close(); } catch (Exception) { }
        }

        // The next frame, or false when the client went away.
        internal bool Read(out int messageId, out byte[] body)
        {
            messageId = 0;
            body = null;
            var header = new byte[CTcpClientMgr.HeaderSize];
            if (!ReadFully(header)) return false;
            int length = CTcpClientMgr.ReadInt32(header, 0);
            if (length < 0) return false;
            messageId = CTcpClientMgr.ReadInt32(header, 4);
            body = new byte[length];
            return ReadFully(body);
        }

        bool ReadFully(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n;
                try { n = m_Stream.Read(buffer, read, buffer.Length - read); }
                catch (Exception) { return false; }
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }
    }

    internal sealed class FrameServer
    {
        public const int AcceptedMessageId = 0;
        public const int HeartbeatMessageId = 1;
        const int HeartbeatMilliseconds = 3000;

        readonly string m_Name;
        readonly TcpListener m_Listener;
        readonly Action<FrameConnection, int, byte[]> m_OnFrame;
        readonly List<FrameConnection> m_Connections = new List<FrameConnection>();
        readonly List<int> m_Received = new List<int>();
        readonly Timer m_Heartbeat;
        int m_NextNetworkId;

        /// <summary>onFrame runs on the connection's own reader thread for every frame but the client's heartbeat answers.</summary>
        public FrameServer(string name, string host, int port, Action<FrameConnection, int, byte[]> onFrame)
        {
            m_Name = name;
            m_OnFrame = onFrame;
            m_Listener = new TcpListener(IPAddress.Parse(host), port);
            m_Listener.Start();
            new Thread(Accept) { IsBackground = true, Name = name }.Start();
            m_Heartbeat = new Timer(_ => Beat(), null, HeartbeatMilliseconds, HeartbeatMilliseconds);
        }

        public FrameConnection[] Connections
        {
            get { lock (m_Connections) return m_Connections.ToArray(); }
        }

        /// <summary>The ids of the messages the clients sent, in order (heartbeat answers left out).</summary>
        public int[] Received
        {
            get { lock (m_Received) return m_Received.ToArray(); }
        }

        public void ClearReceived()
        {
            lock (m_Received) m_Received.Clear();
        }

        /// <summary>Sends a message to every logged-in client; answers how many got it.</summary>
        public int SendToLoggedIn(int messageId, object[] boxed)
        {
            var count = 0;
            foreach (var connection in Connections)
            {
                if (!connection.LoggedIn) continue;
                connection.Send(messageId, boxed);
                count++;
            }
            return count;
        }

        public void Stop()
        {
            m_Heartbeat.Dispose();
            try { m_Listener.Stop(); } catch (Exception) { }
            foreach (var connection in Connections) connection.Close();
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = m_Listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                var connection = new FrameConnection(client, (uint)Interlocked.Increment(ref m_NextNetworkId));
                lock (m_Connections) m_Connections.Add(connection);
                connection.Send(AcceptedMessageId, new byte[0]);
                new Thread(() => Serve(connection)) { IsBackground = true, Name = m_Name + " " + connection.NetworkId }.Start();
            }
        }

        void Serve(FrameConnection connection)
        {
            int messageId;
            byte[] body;
            while (!connection.Closed && connection.Read(out messageId, out body))
            {
                if (messageId == HeartbeatMessageId) continue;
                lock (m_Received) m_Received.Add(messageId);
                try { m_OnFrame(connection, messageId, body); }
                catch (Exception e) { Console.Error.WriteLine("[" + m_Name + "] message " + messageId + ": " + e); }
            }
            connection.Close();
            lock (m_Connections) m_Connections.Remove(connection);
        }

        void Beat()
        {
            foreach (var connection in Connections) connection.Send(HeartbeatMessageId, new byte[0]);
        }
    }

    /// <summary>A stand-in's running FrameServer (none before Start) and the test hooks on it: the received message ids, and
    /// sending to the logged-in clients.</summary>
    internal sealed class CurrentFrameServer
    {
        FrameServer m_Server;

        public FrameServer Server
        {
            get { return Volatile.Read(ref m_Server); }
            set { Volatile.Write(ref m_Server, value); }
        }

        public FrameConnection[] Connections
        {
            get { var server = Server; return server == null ? new FrameConnection[0] : server.Connections; }
        }

        public int[] Received
        {
            get { var server = Server; return server == null ? new int[0] : server.Received; }
        }

        public void ClearReceived()
        {
            var server = Server;
            if (server != null) server.ClearReceived();
        }

        public int SendToLoggedIn(int messageId, object[] boxed)
        {
            var server = Server;
            return server == null ? 0 : server.SendToLoggedIn(messageId, boxed);
        }
    }
}
