/*
 * Filters parcels by gift, received, read and deadline state: a parcel without a gift is hidden
 * only when it has a message and its deadline has passed, a received gift parcel stays only while
 * it has a message and is unread, and an unreceived gift parcel is shown.
 */
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using System;

namespace Galvezo.UI.Post
{
    static class ParcelExtentions
    {
        /// <summary>
        /// 表示すべき封筒かどうかを検証
        /// </summary>
        public static bool Validate(this Parcel parcel)
        {
            if (parcel.Gift == null)
            {
                if (!String.IsNullOrEmpty(parcel.Message))
                {
                    if (parcel.ReceivingPeriodAt != null)
                    {
                        var receivingPeriodAt = TimeCalculator.FromUnixTime(parcel.ReceivingPeriodAt.Value);
                        var deadline = receivingPeriodAt.Subtract(TimeSynchronizer.UtcNow);
                        // Negative ticks mean the deadline has already passed; a deadline exactly
                        // at the current time still counts as visible.
                        if (deadline.Ticks < 0)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

            if (parcel.Received)
            {
                if (!String.IsNullOrEmpty(parcel.Message))
                {
                    return !parcel.Read;
                }

                else
                {
                    return false;
                }
            }

            return true;
        }
    }
}
