/*
 * Client side of a length-prefixed TCP protocol driven by polling. BeginConnect starts an
 * asynchronous connect. Each Update call first settles that connect, then drains the socket into a
 * byte list, cuts complete frames off its front and raises OnRecvPacket for each, and finally
 * detects a peer close. SendRaw builds a frame with the same 8-byte header and writes it with a
 * blocking Send. All state lives in the one socket and the pending byte list, and CloseImmediate
 * discards both together, so a reconnect never sees bytes from an earlier connection.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace SolteRex {
    /// <summary>
    /// リアルタイムサーバーとの TCP 接続。
    /// フレーム: 本体の長さ (int32 BE)、メッセージ ID (int32 BE)、本体 (MsgPack)。
    /// 受信とイベントは毎フレーム呼ばれる Update() の中で処理する。
    /// </summary>
    public class CTcpClientMgr : IDisposable {
        public const int HeaderSize = 8;

        public event System.Action<int, byte[]> OnRecvPacket;
        public event System.Action<Exception> OnError;
        public event System.Action OnDisconnected;

        private Socket socket;
        private Task connecting;
        private System.Action<CTcpClientMgr, Exception> onConnected;
        /// <summary>
        /// Bytes received but not yet dispatched; a frame split across reads stays here until its
        /// remaining bytes arrive.
        /// </summary>
        private readonly List<byte> received = new List<byte>();
        private readonly byte[] buffer = new byte[8192];

        public bool IsConnected {
            get { return socket != null && socket.Connected; }
        }

        public void BeginConnect(string host, int port, System.Action<CTcpClientMgr, Exception> callback) {
            // Closing first drops any earlier socket, pending connect and buffered bytes before
            // the new attempt starts.
            CloseImmediate();
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.NoDelay = true;
            onConnected = callback;
            connecting = socket.ConnectAsync(host, port);
        }

        public void SendRaw(int type, byte[] body) {
            if (!IsConnected) {
                return;
            }
            // Example: a 300-byte body of type 7 gives a 308-byte frame starting 00 00 01 2C 00 00
            // 00 07.
            var frame = new byte[HeaderSize + body.Length];
            WriteInt32(frame, 0, body.Length);
            WriteInt32(frame, 4, type);
            Buffer.BlockCopy(body, 0, frame, HeaderSize, body.Length);
            try {
                socket.Send(frame);
            } catch (Exception e) {
                RaiseError(e);
            }
        }

        public void Update() {
            if (connecting != null) {
                if (!connecting.IsCompleted) {
                    return;
                }
                // The callback is taken and both fields are cleared before it runs, so a callback
                // that calls BeginConnect again keeps the new attempt's fields. On failure the
                // socket is closed first, so IsConnected is already false inside the callback.
                var e = connecting.Exception != null ? connecting.Exception.GetBaseException() : null;
                var callback = onConnected;
                connecting = null;
                onConnected = null;
                if (e != null) {
                    CloseImmediate();
                }
                if (callback != null) {
                    callback(this, e);
                }
                if (e != null) {
                    return;
                }
            }
            if (!IsConnected) {
                return;
            }
            try {
                while (socket != null && socket.Available > 0) {
                    int n = socket.Receive(buffer);
                    for (int i = 0; i < n; i++) {
                        received.Add(buffer[i]);
                    }
                }
                // Readable with nothing available is the usual socket sign that the peer closed;
                // frames already buffered are still dispatched before the close.
                bool closed = socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0;
                DispatchFrames();
                if (closed) {
                    CloseImmediate();
                    if (OnDisconnected != null) {
                        OnDisconnected();
                    }
                }
            } catch (SocketException e) {
                RaiseError(e);
            }
        }

        public void CloseImmediate() {
            if (socket != null) {
                socket.Close();
                socket = null;
            }
            connecting = null;
            received.Clear();
        }

        public void Dispose() {
            CloseImmediate();
        }

        private void DispatchFrames() {
            // Example: 20 buffered bytes whose header gives length 16 need 24, so the loop stops
            // and waits for the next Update.
            while (received.Count >= HeaderSize) {
                var header = received.GetRange(0, HeaderSize).ToArray();
                int length = ReadInt32(header, 0);
                if (received.Count < HeaderSize + length) {
                    return;
                }
                var body = received.GetRange(HeaderSize, length).ToArray();
                received.RemoveRange(0, HeaderSize + length);
                if (OnRecvPacket != null) {
                    OnRecvPacket(ReadInt32(header, 4), body);
                }
            }
        }

        private void RaiseError(Exception e) {
            if (OnError != null) {
                OnError(e);
            }
        }

        public static void WriteInt32(byte[] bytes, int offset, int value) {
            bytes[offset] = (byte)(value >> 24);
            bytes[offset + 1] = (byte)(value >> 16);
            bytes[offset + 2] = (byte)(value >> 8);
            bytes[offset + 3] = (byte)value;
        }

        public static int ReadInt32(byte[] bytes, int offset) {
            return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }
    }
}
