/*
 * Wraps a stream of elapsed skill time so that pauses are subtracted from it. Pause starts a hold
 * of a given length, and ticks during the hold are swallowed. The first tick after the hold ends
 * resumes the stream and emits again, and every emitted value has the total pause time removed.
 * Cancel ends a hold early and gives back the unused part, while OnPause and OnResume let services
 * such as RotationController freeze along with it.
 */
using System;
using UniRx;
using UnityEngine;

namespace Galvezo.Battle.Skill
{
    public class ServiceUpdatable : IObservable<TimeSpan>
    {
        private IObservable<TimeSpan> updatable;
        private bool isPause = false;
        private float pauseStartTime = 0;
        private TimeSpan pauseDuration = TimeSpan.Zero; //個々のスキルの演出に対する停止時間
        private TimeSpan totalPauseDuration = TimeSpan.Zero; //すべてのスキルの演出に対する停止時間の記録
        public UpdatableEvents Events = new UpdatableEvents();

        public ServiceUpdatable(IObservable<TimeSpan> updatable)
        {
            this.updatable = updatable;
        }

        public ServiceUpdatable(IObservable<Unit> updatable, float current)
        {
            float start = current;
            // Each Unit tick becomes the seconds of Time.time since current, so current 10 and a
            // tick at 12.5 give 2.5 s.
            this.updatable = updatable
                .Select(x => TimeSpan.FromSeconds(Time.time - start));
        }

        public void Pause(TimeSpan duration)
        {
            // A Pause while already paused is ignored, so neither its duration nor its event
            // counts.
            if (isPause)
                return;

            isPause = true;
            pauseStartTime = Time.time;
            pauseDuration = duration;
            totalPauseDuration += duration;
            Events.OnPause?.Invoke(duration);
        }

        private void Resume()
        {
            isPause = false;
            Events.OnResume?.Invoke();
        }

        public void Cancel()
        {
            if (isPause)
            {
                var elapsed = TimeSpan.FromSeconds(Time.time - pauseStartTime);
                // Only the unused rest is given back: a 2 s pause at time 10 cancelled at 10.5
                // keeps 0.5 s in the total.
                if (elapsed < pauseDuration)
                    totalPauseDuration -= pauseDuration - elapsed;
            }
            Resume();
        }

        public IDisposable Subscribe(IObserver<TimeSpan> observer)
        {
            // Each subscriber gets its own subscription to the inner stream, but all subscribers
            // share this object's pause state.
            return updatable.SubscribeWithState<TimeSpan, IObserver<TimeSpan>>(observer, OnNext, OnError, OnCompleted);
        }

        private void OnNext(TimeSpan span, IObserver<TimeSpan> observer)
        {
            try
            {
                if (isPause)
                {
                    //各演出の停止時間が終了するまで、TimeSpanの値を更新しない
                    if (Time.time >= pauseStartTime + pauseDuration.TotalSeconds)
                    {
                        Resume();
                        observer.OnNext(span - totalPauseDuration);
                    }
                    return;
                }
            }
            catch (Exception e)
            {
                observer.OnError(e);
            }
            observer.OnNext(span - totalPauseDuration);
        }

        private void OnError(Exception error, IObserver<TimeSpan> observer)
        {
            observer.OnError(error);
        }

        private void OnCompleted(IObserver<TimeSpan> observer)
        {
            observer.OnCompleted();
        }

        public class UpdatableEvents
        {
            public Action<TimeSpan> OnPause;
            public Action OnResume;
        }
    }
}
