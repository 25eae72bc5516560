/*
 * Holds one time subject and three signal subjects. The fields are typed as IObservable or
 * IObserver, so through them the time can only be subscribed to and the signals can only be
 * pushed.
 */
using System;
using UniRx;

namespace Galvezo.Battle.Skill
{
	public class Observables
	{
		public System.IObservable<TimeSpan> Updatable = new Subject<TimeSpan>();

		public System.IObserver<Unit> AttackUnbinder = new Subject<Unit>();
		public System.IObserver<Unit> WazaUnbinder = new Subject<Unit>();
		public System.IObserver<Unit> MotionEndNotifier = new Subject<Unit>();
	}
}
