// Stands in for the QuateMex SDK core: the purchase restrictions the Link server sends with a refusal ("restrictions" of its error reply).
using System.Collections.Generic;
using MiniJSON;

namespace QuateMex
{
    public class PurchaseRestriction
    {
        private readonly Dictionary<string, object> restrictionsByHost;

        public PurchaseRestriction(Dictionary<string, object> restrictionsByHost)
        {
            this.restrictionsByHost = restrictionsByHost;
        }

        public override string ToString()
        {
            return Json.Serialize(restrictionsByHost);
        }
    }
}
