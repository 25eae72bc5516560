// Stands in for the QuateMex SDK core: the points a delivered purchase gave ("purchased": {"points": n}).
using System;
using System.Collections.Generic;

namespace QuateMex.Impl
{
    public class PurchasedPoint
    {
        public PurchasedPoint(Dictionary<string, object> jsonValue)
        {
            object points;
            if (jsonValue != null && jsonValue.TryGetValue("points", out points) && points != null)
            {
                Points = Convert.ToInt32(points);
            }
        }

        public int Points { get; private set; }
    }
}
