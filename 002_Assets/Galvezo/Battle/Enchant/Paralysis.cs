/*
 * Applies a paralysis enchant that blocks attacks for a set time by raising the state's
 * AttackBinderCount. The count is lowered again when the update-stream timer fires or when Cancel
 * is called. The isBinding flag pairs the single increment with a single decrement, so a second
 * Cancel leaves the count unchanged.
 */
using Galvezo.Character.Status;
using Galvezo.UniRxExtension;
using System;
using UniRx;
using SolteRex;

namespace Galvezo.Battle.Enchant
{
    internal class Paralysis : IEnchantService
    {
        private Broadcaster broadcaster;
        private CharacterState state;
        private CompositeDisposable disposable = new CompositeDisposable();
        /// <summary>
        /// True only while this instance holds its increment on AttackBinderCount.
        /// </summary>
        private bool isBinding;

        public Paralysis(Broadcaster broadcaster, CharacterState state, IObservable<TimeSpan> updatable, TimeSpan duration)
        {
            this.broadcaster = broadcaster;
            this.state = state;

            broadcaster.Subscribe(this);
            // A zero duration still registers with the broadcaster but binds nothing and starts no
            // timer, so only an explicit Cancel ends it.
            if (duration != TimeSpan.Zero)
            {
                state.AttackBinderCount.Value++;
                isBinding = true;
                updatable.ToTimer(duration).Subscribe(_ => Cancel()).AddTo(disposable);
            }
        }

        public void Cancel()
        {
            if (isBinding)
            {
                isBinding = false;
                state.AttackBinderCount.Value--;
            }
            broadcaster.Unsubscribe(this);

            if ((disposable != null) && (!disposable.IsDisposed))
            {
                disposable.Dispose();
                disposable = null;
            }
        }
    }
}
