/*
 * Shows an mm:ss countdown that updates every frame from the given number of seconds and stops
 * updating half a second after it reaches zero. Initialize restarts the countdown and drops any
 * count still running. A time of zero or less hides the object.
 */
using Galvezo.UI;
using System;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Galvezo.Map
{
    public class TimerPresenter : MonoBehaviour
    {
        const float endWaitTime = 0.5f;
        static readonly string displayTimerFormat = "{0:00}:{1:00}";

        float elapsedTime = 0.0f;
        [SerializeField]
        SyncText timerLable;
        IDisposable disposable;

        public void Initialize(float countTime)
        {
            if (countTime <= 0.0f)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);

            elapsedTime = 0.0f;
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }
            disposable = this.UpdateAsObservable()
              .Subscribe(_ =>
              {
                  elapsedTime += Time.deltaTime;
                  // The remaining time is floored to whole seconds and clamped at 0, so 125.7 s
                  // left shows 02:05. Time advances before the text is written, and the label
                  // stays at 00:00 once the subscription ends.
                  var remainingTimeFloored = Mathf.Max(0, Mathf.Floor(countTime - elapsedTime));
                  timerLable.text = string.Format(displayTimerFormat, (int)(remainingTimeFloored / 60), (int)(remainingTimeFloored % 60));
                  if (elapsedTime > (countTime + endWaitTime))
                  {
                      disposable.Dispose();
                      disposable = null;
                  }
              });
        }
    }
}
