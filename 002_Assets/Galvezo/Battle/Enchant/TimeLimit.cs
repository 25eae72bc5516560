/*
 * Marks an EnhanceStatus as enabled for as long as this enchant stays registered with the
 * broadcaster. Cancel unregisters and switches the status off. It also zeroes the current and max
 * counts and the elapsed and finish times, so a later enhance starts from zero.
 */
using Galvezo.Character.Status;
using System;

namespace Galvezo.Battle.Enchant
{
    class TimeLimit : IEnchantService
    {
        private Broadcaster broadcaster;
        private EnhanceStatus enhanceStatus;

        public TimeLimit(Broadcaster broadcaster, EnhanceStatus enhanceStatus)
        {
            this.broadcaster = broadcaster;
            this.enhanceStatus = enhanceStatus;

            this.broadcaster.Subscribe(this);

            this.enhanceStatus.Enabled.Value = true;
        }

        public void Cancel()
        {
            if(broadcaster != null)
            {
                broadcaster.Unsubscribe(this);
            }
            
            this.enhanceStatus.Enabled.Value = false;

            this.enhanceStatus.CurrentCount.Value = 0;
            this.enhanceStatus.MaxCount.Value = 0;
            this.enhanceStatus.ElapsedTime.Value = 0;
            this.enhanceStatus.FinishTime.Value = 0;
        }
    }
}
