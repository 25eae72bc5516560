/*
 * Stuns a character for a fixed time. On creation it registers with the broadcaster, increments
 * every bind on the character state and stops the mover unless IsBlow is set, then schedules
 * Cancel on the update stream after the duration. The isBound flag records whether this stun
 * currently holds its bind, so Cancel and the two character-switch handlers can release or reapply
 * it. When the owning player switches away from the stunned character, the bind is dropped while
 * the stun stays registered and timed; switching back to that character applies the bind again.
 */
using Galvezo.Character;
using Galvezo.Character.Status;
using Galvezo.UniRxExtension;
using System;
using UniRx;
using SolteRex;

namespace Galvezo.Battle.Enchant
{
    public class Stun : IEnchantService
    {
        Broadcaster broadcaster;

        String ownerId;
        CharacterInstanceId characterId;

        IController controller;
        CharacterState state;
        TimeSpan duration;
        IObservable<TimeSpan> updatable;

        CompositeDisposable disposable = new CompositeDisposable();
        bool isBound;

        public Stun(Broadcaster broadcaster, IController controller, String ownerId, CharacterInstanceId characterId, CharacterState state, IObservable<TimeSpan> updatable, TimeSpan duration)
        {
            this.broadcaster = broadcaster;

            this.controller = controller;
            this.state = state;

            this.duration = duration;
            this.updatable = updatable;

            this.ownerId = ownerId;
            this.characterId = characterId;

            Start();
        }

        void Start()
        {
            broadcaster.Subscribe(this);
            // A null state skips binding entirely; the timer still runs, and both switch handlers
            // return at once.
            if (state != null)
            {
                state.IncrementAllBind();
                isBound = true;

                // The mover is stopped only when IsBlow is false; during a blow it is left alone.
                if (!state.IsBlow.Value)
                {
                    controller.Mover.Stop();
                }
            }

            // After the duration on the update stream, Cancel runs and releases the bind. The
            // subscription sits in disposable, so an earlier Cancel also stops this timer.
            updatable.ToTimer(duration).Subscribe(_ => Cancel()).AddTo(disposable);
        }
        public void Cancel()
        {
            broadcaster.Unsubscribe(this);
            if (state != null && isBound)
            {
                state.DecrementAllBind();
                isBound = false;
            }

            if ((disposable != null) && (!disposable.IsDisposed))
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// Runs before the owning player switches characters: when the player matches the owner and
        /// the switch leaves the stunned character, the bind is released.
        /// </summary>
        public void PrechangeOwnCharacter(PlayerID playerId, CharacterInstanceId from)
        {
            if (state == null) return;

            if (playerId.Value == ownerId && from == characterId && isBound)
            {
                state.DecrementAllBind();
                isBound = false;
            }
        }

        public void ChangeOwnCharacter (PlayerID playerId, CharacterInstanceId to)
        {
            if (state == null) return;

            // Switching back to the stunned character reapplies the bind and stops the mover under
            // the same IsBlow rule as Start.
            if (playerId.Value == ownerId && to == characterId)
            {
                state.IncrementAllBind();
                isBound = true;

                if (!state.IsBlow.Value)
                {
                    controller.Mover.Stop();
                }
            }
        }
    }
}
