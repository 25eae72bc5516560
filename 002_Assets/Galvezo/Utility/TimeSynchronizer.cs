/*
 * Gives the game clock values based on NTP and resynchronises with the NTP server every three
 * hours. Now and Today are the synchronised UTC time shifted nine hours ahead, and they fall back
 * to the system clock until a sync succeeds.
 */
using Galvezo.Utility.Config;
using Galvezo.Utility.TimeSyncronize;
using System;
using UniRx;

namespace Galvezo.Utility
{
    /// <summary>
    /// TimeSyncronizeの管理クラス
    /// </summary>
    public static class TimeSynchronizer
    {
        private static readonly TimeSpan syncInterval = TimeSpan.FromHours(3);
        private static IDisposable periodicDisposable;
        private static DateTime NtpDateTime => NtpSynchronizer.GetDateTime();

        /// <summary>
        /// Unixtime境界判定などに使用する今日のDateTime
        /// </summary>
        public static DateTime Now => NtpDateTime.AddHours(9.0f);

        /// <summary>
        /// 今日の日時（00:00）で返す
        /// </summary>
        public static DateTime Today => NtpDateTime.AddHours(9.0f).Date;

        /// <summary>
        /// ゲーム側では使わないほうが良い
        /// </summary>
        public static DateTime UtcNow => NtpDateTime;

        // タイムサーバーのURL，portを設定
        public static void InitializeRequestUrl()
        {
            var host = NetworkHost.NtpServerHost;
            var port = NetworkHost.NtpServerPort;
            
            // SynchronizeAsynchronously and the periodic sync never set the server, so this must
            // have run, directly or through Syncronize, before them.
            NtpRequester.SetRequestUrl(host, port);
        }

        public static IObservable<Unit> Syncronize()
        {
            InitializeRequestUrl();

            return NtpSynchronizer.Synchronize();
        }

        public static void SynchronizeAsynchronously()
        {
            NtpSynchronizer.Synchronize().Subscribe();
        }

        public static void StartPeriodicSychronize()
        {
            //前回同期した時から定期同期時間が経過している場合はすぐに実行する
            if (NtpSynchronizer.GetElapsedTimeAfterLastSync() >= syncInterval.TotalSeconds)
            {
                // Before any sync, the elapsed time counts from startup. At 600 seconds in, for
                // example, no immediate sync happens, and the first sync waits for the first
                // three-hour tick.
                SynchronizeAsynchronously();
            }

            periodicDisposable = UniRx.Observable.Interval(syncInterval).Subscribe(_ =>
            {
                SynchronizeAsynchronously();
            });
        }

        public static void EndPeriodicSychronize()
        {
            // StartPeriodicSychronize must have run first; otherwise the handle is null.
            periodicDisposable.Dispose();
        }
    }
}
