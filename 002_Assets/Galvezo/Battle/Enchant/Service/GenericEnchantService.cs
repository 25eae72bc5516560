/*
 * Wraps any IDisposable as an enchant: it registers with the broadcaster when constructed, and on
 * Cancel it unregisters and disposes the wrapped object.
 */
using System;

namespace Galvezo.Battle.Enchant.Service
{
    public class GenericEnchantService : IEnchantService
    {
        private Broadcaster broadcaster;
        private IDisposable disposable;

        public GenericEnchantService(Broadcaster broadcaster, IDisposable disposable)
        {
            this.broadcaster = broadcaster;
            this.disposable = disposable;
            this.broadcaster.Subscribe(this);
        }

        public void Cancel()
        {
            if (broadcaster != null)
            {
                broadcaster.Unsubscribe(this);
            }

            // A null disposable is accepted, and Cancel then only unregisters.
            if (this.disposable != null)
            {
                this.disposable.Dispose();
            }
        }
    }
}
