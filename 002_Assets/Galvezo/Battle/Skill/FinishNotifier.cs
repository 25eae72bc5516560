/*
 * Keeps a registration on the skill broadcaster while the time stream stays below a given
 * duration. When that window completes, Unsubscribe drops the registration and sets
 * EnabledEnchantEffect back to true. Update is an empty per-tick hook that subclasses can
 * override.
 */
using System;
using UniRx;
using SolteRex;
using Galvezo.Character.Status;

namespace Galvezo.Battle.Skill
{
	public class FinishNotifier : ICancelable
	{
		Broadcaster skillInstance;

		protected System.IObservable<TimeSpan> Updatable;

		IDisposable updateDisposable;
		CharacterState characterState;

		public FinishNotifier(Broadcaster skillInstance, CharacterState characterState, TimeSpan duration, System.IObservable<TimeSpan> updatable)
		{
			this.skillInstance = skillInstance;
			this.skillInstance.Subscribe(this);

			Updatable = updatable;
			updateDisposable = updatable
				.TakeWhile(ts => ts < duration)
				.Subscribe(Update,	Unsubscribe);

			this.characterState = characterState;
		}

		public void Finish()
		{
			Unsubscribe();
			if (updateDisposable != null)
			{
				updateDisposable.Dispose();
				updateDisposable = null;
			}
		}

		protected virtual void Unsubscribe()
		{
			skillInstance.Unsubscribe(this);
			characterState.EnabledEnchantEffect = true;
		}

		protected virtual void Update(TimeSpan ts)
		{
		}

        /// <summary>
        /// Only WazaExecute ends the notifier early; every other reason is ignored.
        /// </summary>
        public void Cancel(SkillCancelReason reason)
        {
            switch (reason)
            {
                case SkillCancelReason.WazaExecute:
                    {
                        Finish();
                        break;
                    }
            }
        }
	}
}
