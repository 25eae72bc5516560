/*
 * Holds the player's bag contents: gold, parcel count, strengthening and limit-breaking materials,
 * the affiliated guild and G stones. UpdateAsync returns an observable whose Select step copies
 * the player info response into these properties when it arrives. Update subscribes to that
 * observable itself and first disposes any earlier request still pending. Gold and ParcelCount are
 * reactive so views can follow their changes, while the lists and the guild are replaced as a
 * whole on each response.
 */
using Galvezo.Network.Rpc;
using Galvezo.Purchase;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace Galvezo.Models.Player
{
    using GStone = Galvezo.Purchase.GStone;

    public class BagInformation : IDisposable
    {
        IDisposable disposable;

        public BagInformation()
        {
            Gold = new IntReactiveProperty();
            ParcelCount = new IntReactiveProperty();
            StrengtheningMaterials = new List<StrengtheningMaterial>();
            LimitBreakingMaterials = new List<LimitBreakingMaterial>();
            GStone = new GStone();
        }

        public IntReactiveProperty Gold { get; private set; }
        public IntReactiveProperty ParcelCount { get; set; }
        public List<StrengtheningMaterial> StrengtheningMaterials { get; set; }
        public SimpleGuild AffiliatedGuild { get; set; }
        public List<LimitBreakingMaterial> LimitBreakingMaterials { get; set; }
        public GStone GStone { get; private set; }

        /// <summary>
        /// Only cancels a pending Update request; the reactive properties themselves are not
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }
        }

        public System.IObservable<Unit> UpdateAsync()
        {
            return new GetPlayerInfoRequest().Send()
                .Select(res =>
                {
                    Gold.Value = res.response.Gold;
                    ParcelCount.Value = res.response.ParcelCount;
                    StrengtheningMaterials = res.response.StrengtheningMaterials;
                    AffiliatedGuild = res.response.Guild;
                    LimitBreakingMaterials = res.response.LimitBreakingMaterials;
                    GStone.Update(res.response.GStone);
                    return Unit.Default;
                });
        }

        public void Update()
        {
            Dispose();
            // The callback clears the field once the response has been applied, so a later Dispose
            // has nothing to cancel.
            disposable = UpdateAsync().Subscribe(_ => disposable = null);
        }

        public Dictionary<string, int> GetOwnStrengtheningMaterials()
        {
            // Keyed by material id; two entries with the same id would make ToDictionary throw.
            return StrengtheningMaterials.ToDictionary(k => k.Id, v => v.Count);
        }
    }
}
