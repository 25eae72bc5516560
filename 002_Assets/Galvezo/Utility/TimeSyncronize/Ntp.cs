/*
 * Fetches the time from an NTP server over UDP and keeps a synchronised clock. NtpRequester sends
 * one 48-byte request on a thread-pool thread and delivers the reply on the main thread. NtpState
 * turns the reply's timestamps into a DateTime corrected for the round trip. NtpSynchronizer times
 * the request with realtimeSinceStartup, stores the result and extrapolates the current time from
 * it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UniRx;

namespace Galvezo.Utility.TimeSyncronize
{
    /// <summary>
    /// リクエスト用クラス
    /// </summary> 
    public static class NtpRequester
    {
        /// <summary>
        /// Receive timeout in milliseconds: a request with no reply within 20 seconds fails with a
        /// SocketException.
        /// </summary>
        private static readonly int timeout = 20000;
        private const int NTP_PACKET_SIZE = 48;

        private static UdpClient udpClient;
        private static string requestUrl;
        private static int requestPort;

        /// <summary>
        /// リクエストするNTPサーバのURL/IPとポートを設定
        /// </summary>
        public static void SetRequestUrl(string host, int port)
        {
            requestUrl = host;
            requestPort = port;
        }

        /// <summary>
        /// サーバの時刻を取得する
        /// </summary>
        public static IObservable<NtpState> Request()
        {
            return UniRx.Observable.Create<NtpState>(observer =>
            {
                try
                {
                    if (udpClient == null)
                    {
                        udpClient = new UdpClient();
                    }
                }
                catch (SocketException e)
                {
                    observer.OnError(e);
                }

                IPEndPoint ep = null;
                udpClient.EnableBroadcast = true;
                udpClient.Client.ReceiveTimeout = timeout;

                try
                {
                    ep = null;
                    Send();
                    // Receive blocks this thread-pool thread until a datagram arrives or the
                    // timeout passes; the sender's endpoint is written into ep.
                    byte[] udpMsg = udpClient.Receive(ref ep);
                    observer.OnNext(new NtpState(ep, udpMsg));
                }
                catch (SocketException e)
                {
                    observer.OnError(e);
                }

                observer.OnCompleted();

                return UniRx.Disposable.Create(() =>
                {
                    // Disposing drops the shared static client, so the next Request creates a new
                    // one.
                    udpClient.Client.Blocking = false;
                    udpClient = null;
                });
            })
            .SubscribeOn(UniRx.Scheduler.ThreadPool)
            .ObserveOnMainThread();
        }

        private static void Send()
        {
            // Every byte except the first stays zero. The server address and port come from
            // SetRequestUrl, which must run first.
            var sendMsg = new byte[NTP_PACKET_SIZE];
            sendMsg[0] = 0x0B; // Client Request
            var sendSize = sendMsg.Length;
            udpClient.Send(sendMsg, sendSize, requestUrl, requestPort);
        }
    }

    public class NtpState : UdpState
    {
        public NtpState(IPEndPoint ep, byte[] udpMsg) : base(ep, udpMsg) { }

        /// <summary>
        /// 取得した時間を計算し返す
        /// </summary>
        public DateTime GetDateTime(float sendTime, float recvTime)
        {
            // The NTP timestamps count seconds from this UTC base. Each 4-byte field is
            // big-endian, so its bytes are reversed for BitConverter on a little-endian host. The
            // fraction part is divided by UInt32.MaxValue, so 2147483648 becomes about 0.5
            // seconds.
            var offset = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            // 受信したデータの32byte目と40byte目から
            // 8byteをそれぞれ抜き出して、2つのタイムスタンプを得る
            double sendSec = BitConverter.ToUInt32(new byte[] { UdpMsg[35], UdpMsg[34], UdpMsg[33], UdpMsg[32] }, 0);
            double sendFlac = BitConverter.ToUInt32(new byte[] { UdpMsg[39], UdpMsg[38], UdpMsg[37], UdpMsg[36] }, 0);
            var sendTimestamp = sendSec + sendFlac / UInt32.MaxValue;

            double recvSec = BitConverter.ToUInt32(new byte[] { UdpMsg[43], UdpMsg[42], UdpMsg[41], UdpMsg[40] }, 0);
            double recvFlac = BitConverter.ToUInt32(new byte[] { UdpMsg[47], UdpMsg[46], UdpMsg[45], UdpMsg[44] }, 0);
            var recvTimestamp = recvSec + recvFlac / UInt32.MaxValue;
            var reply = sendTimestamp - recvTimestamp;

            float sendToRecvTime = recvTime - sendTime;

            // Worked example: sendTime 10.0 and recvTime 10.4 give 0.4. Fields of 1000.10 at byte
            // 32 and 1000.15 at byte 40 give a reply of -0.05, so round is (0.4 + 0.05) / 2 =
            // 0.225, and the result is 1000.375 seconds after the base.
            var round = (sendToRecvTime - reply) / 2;

            return offset.AddSeconds(recvTimestamp + round);
        }
    }

    public static class NtpSynchronizer
    {
        private static DateTime? date;
        private static float dataRecvTime = 0;

        /// <summary>
        /// NTPサーバと時刻を同期する
        /// </summary>
        public static IObservable<Unit> Synchronize()
        {
            // 送信時間を計算
            var dataSendTime = UnityEngine.Time.realtimeSinceStartup;

            // The send time is read when Synchronize is called, not when the request leaves, so
            // any wait before subscribing is counted in the round trip.
            return NtpRequester.Request()
                .Select(time =>
                {
                    // 到着時間を計算し、時刻計算
                    dataRecvTime = UnityEngine.Time.realtimeSinceStartup;
                    // This runs on the main thread because Request ends with ObserveOnMainThread.
                    // date and dataRecvTime change together, and only when a reply arrives.
                    date = time.GetDateTime(dataSendTime, dataRecvTime);
                    return Unit.Default;
                });
        }

        /// <summary>
        /// NTP同期された時刻をUTCで返す
        /// </summary>
        public static DateTime GetDateTime()
        {

            if (date.HasValue)
            {

                // Extrapolates from the last sync with the real-time clock: a sync at 100 seconds
                // and a read at 130 seconds return the stored time plus 30 seconds.
                return date.Value.AddSeconds(UnityEngine.Time.realtimeSinceStartup - dataRecvTime);
            }
            else
            {
                UnityEngine.Debug.LogWarning("Use system time");

                return DateTime.UtcNow;
            }
        }

        /// <summary>
        /// 最後に同期してから経過した時間（秒）
        /// </summary>
        public static float GetElapsedTimeAfterLastSync()
        {
            // dataRecvTime starts at 0, so before the first sync this returns the time since
            // startup.
            return UnityEngine.Time.realtimeSinceStartup - dataRecvTime;
        }
    }
}
