// Stands in for the QuateMex SDK core: the Link server's answer to a delivered receipt ("result", points, balance).
using System;

namespace QuateMex.Impl
{
    public enum DeliverResultCode
    {
        Created,
        Ok,
    }

    public class DeliverResult
    {
        private DeliverResult(DeliverResultCode code, string gameInfo, string worldName, PurchasedPoint points, Balance balance)
        {
            Code = code;
            GameInfo = gameInfo;
            WorldName = worldName;
            Points = points;
            Balance = balance;
        }

        public DeliverResultCode Code { get; private set; }
        public string GameInfo { get; private set; }
        public string WorldName { get; private set; }
        public PurchasedPoint Points { get; private set; }
        public Balance Balance { get; private set; }

        /// <summary>
        /// "created" / "ok" 以外の result は ArgumentException。
        /// </summary>
        public static DeliverResult Build(string result, string gameInfo, string worldName, PurchasedPoint points, Balance balance)
        {
            var code = (DeliverResultCode)Enum.Parse(typeof(DeliverResultCode), result, true);
            return new DeliverResult(code, gameInfo, worldName, points, balance);
        }
    }
}
