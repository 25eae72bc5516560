/*
 * Turns a stream of elapsed times into a one-shot timer that emits the first TimeSpan at or past
 * dueTime and then completes; e.g. values 1s, 2s, 3s with dueTime 2s emit only 2s. If the source
 * ends before reaching dueTime, the result completes without a value.
 */
namespace Galvezo.UniRxExtension
{
    using System;
    using UnityEngine;
    using UniRx;

    public static class ObservableAsTimerExtension
    {
        public static IObservable<TimeSpan> ToTimer(this IObservable<TimeSpan> observable, TimeSpan dueTime)
            => observable.First(span => span >= dueTime)
                         .CatchIgnore((InvalidOperationException ex) =>
                         {
                             // FirstはStreamで受け取った中に、条件にマッチする値がない
                             // 場合にInvalidOperationExceptionをthrowするので、握りつぶす
                         });
    }
}
