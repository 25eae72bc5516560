using System;

namespace Galvezo.Utility
{
    /// <summary>
    /// time calculator.
    /// </summary>
    public static class TimeCalculator
    {

        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Converts to unix time.
        /// </summary>
        /// <returns>The unix time.</returns>
        /// <param name="dateTime">Date time.</param>
        public static long ToUnixTime(DateTime dateTime)
        {
            // Unspecified Kind counts as local time; the cast truncates toward zero, so 10.9 s
            // gives 10 and -1.5 s gives -1.
            return (long)TimeZoneInfo.ConvertTimeToUtc(dateTime).Subtract(UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// 指定した <see cref="DateTime" /> （ Unix Time で表現する）に相当するDateTimeを返す.
        /// </summary>
        /// <param name="unixTime">Unix Time の時刻.</param>
        /// <param name="destination">変換先の<see cref="TimeZoneInfo" />. null なら<see cref="TimeZoneInfo.Utc" /> を設定する</param>
        /// <returns>相当する <see cref="DateTime" />.</returns>
        public static DateTime FromUnixTime(long unixTime, TimeZoneInfo destination = null)
        {
            // A null destination converts to UTC.
            return TimeZoneInfo.ConvertTimeFromUtc(UnixEpoch.AddSeconds(unixTime), destination ?? TimeZoneInfo.Utc);
        }

        /// <summary>
        /// Unix timestampをDateTimeに変換する.
        /// </summary>
        public static DateTime ConvertApiServerTime(long time)
        {
            // Adds a fixed 9 hours whatever the device time zone; the result keeps
            // DateTimeKind.Utc.
            return UnixEpoch.AddSeconds(time).AddHours(9.0f);
        }
    }
}
