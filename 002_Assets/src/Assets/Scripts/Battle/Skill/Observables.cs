using System;
using UniRx;

namespace Galvezo.Battle.Skill
{
	public class Observables
	{
		public UniRx.IObservable<TimeSpan> Updatable = new Subject<TimeSpan>();

		public UniRx.IObserver<Unit> AttackUnbinder = new Subject<Unit>();
		public UniRx.IObserver<Unit> WazaUnbinder = new Subject<Unit>();
		public UniRx.IObserver<Unit> MotionEndNotifier = new Subject<Unit>();
	}
}
