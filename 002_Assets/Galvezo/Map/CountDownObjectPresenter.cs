/*
 * Shows a caption above a countdown in whole seconds at a given anchored position, updates it
 * every frame, and hides itself half a second after the count reaches zero. Initialize restarts
 * the count and disposes any countdown still running. A time of zero or less only hides the
 * object.
 */
using Galvezo.UI;
using System;
using TMPro;
using UniRx;
using UnityEngine;

namespace Galvezo.Map
{
    public class CountDownObjectPresenter : MonoBehaviour
    {
        const float endWaitTime = 0.5f;
        static readonly string displayFormat = "<size=75>{0}</size>\n{1}";

        float elapsedTime = 0.0f;
        [SerializeField]
        SyncText countDownLabel;
        IDisposable disposable;

        public void Initialize(string telop, float countTime, Vector2 position)
        {
            if (countTime <= 0.0f)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            elapsedTime = 0.0f;
            GetComponent<RectTransform>().anchoredPosition = position;

            if (disposable != null)
            {
                disposable.Dispose();
            }

            disposable = Observable.EveryUpdate().Subscribe(_ =>
            {
                // Shows the remaining seconds floored and clamped at 0: with countTime 3 and 1.2 s
                // elapsed it shows 1. The text is written before the time advances, so the first
                // frame shows the full count.
                countDownLabel.text = string.Format(displayFormat, telop, Mathf.Max(0, Mathf.FloorToInt(countTime - elapsedTime)));

                elapsedTime += Time.deltaTime;
                if (elapsedTime > (countTime + endWaitTime))
                {
                    disposable.Dispose();
                    disposable = null;
                    gameObject.SetActive(false);
                }
            }).AddTo(gameObject);
        }
    }
}
