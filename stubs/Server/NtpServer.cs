// Stand-in for the NTP server: answers each request on its UDP port with a 48-byte server reply carrying the current UTC time.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Galvezo.Server
{
    public sealed class NtpServer
    {
        /// <summary>How far the stand-in's clock runs ahead of this machine's; only a test sets it.</summary>
        public static TimeSpan ClockOffset { get; set; }

        static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        readonly UdpClient m_Udp;

        public NtpServer(string host, int port)
        {
            m_Udp = new UdpClient(new IPEndPoint(IPAddress.Parse(host), port));
            new Thread(Listen) { IsBackground = true, Name = "ntp" }.Start();
        }

        public void Stop()
        {
            m_Udp.Close();
        }

        void Listen()
        {
            while (true)
            {
                IPEndPoint from = null;
                byte[] request;
                try { request = m_Udp.Receive(ref from); }
                catch (Exception) { return; }
                var reply = Reply(request);
                try { m_Udp.Send(reply, reply.Length, from); }
                catch (Exception) { }
            }
        }

        static byte[] Reply(byte[] request)
        {
            var reply = new byte[48];
            reply[0] = 0x24; // leap 0, version 4, mode 4 (server)
            reply[1] = 1;    // stratum 1
            if (request.Length >= 48) Array.Copy(request, 40, reply, 24, 8); // originate = the client's transmit time
            var now = DateTime.UtcNow + ClockOffset;
            WriteTimestamp(reply, 16, now); // reference
            WriteTimestamp(reply, 32, now); // receive
            WriteTimestamp(reply, 40, now); // transmit
            return reply;
        }

        // Seconds since 1900 and the fraction, 32 bits each, big-endian.
        static void WriteTimestamp(byte[] buffer, int offset, DateTime time)
        {
            var seconds = (time - Epoch).TotalSeconds;
            var whole = (uint)Math.Floor(seconds);
            var fraction = (uint)((seconds - whole) * 4294967296.0);
            for (var i = 0; i < 4; i++)
            {
                buffer[offset + i] = (byte)(whole >> (24 - 8 * i));
                buffer[offset + 4 + i] = (byte)(fraction >> (24 - 8 * i));
            }
        }
    }
}
