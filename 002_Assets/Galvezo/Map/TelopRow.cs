/*
 * Plays a list of telop messages one after another in a SyncText. Each message fades in while
 * sliding up into place, stays for the display duration, then fades out, sliding further up only
 * if more messages follow. The timers for each step collect in a CompositeDisposable and the
 * tweens run on this game object, so Finish can stop everything and hide the text. StartPreview
 * resets the index and begins with the first message; FinishPreviewMessageParts moves to the next
 * index and either schedules that message after the display interval or calls Finish.
 */
using Galvezo.UI;
using SolteRex.Action;
using System;
using TMPro;
using UniRx;
using UnityEngine;

namespace Galvezo.Map
{
    [RequireComponent(typeof(SyncText))]
    class TelopRow : MonoBehaviour
    {
        [SerializeField]
        LeanTweenType fadeInType;
        [SerializeField]
        LeanTweenType fadeOutType;
        [SerializeField]
        float slideUpWidth;

        string[] textList;
        SyncText textUI;
        CompositeDisposable disposable;
        Vector3 initialPosition;
        int currentTextIndex;

        void Awake()
        {
            textUI = GetComponent<SyncText>();
            // The starting local position is the resting place that every message slides to and
            // away from.
            initialPosition = transform.localPosition;
        }

        void OnDestroy()
        {
            Finish();
        }

        public void StartPreview(string[] messageList)
        {
            currentTextIndex = 0;
            textList = messageList;

            // A fresh container is made for each run; StartPreview expects Finish to have disposed
            // the previous one first, as TelopPresenter does.
            disposable = new CompositeDisposable();
            // The list must hold at least one message, because its first element is read directly.
            PreviewMessageParts(messageList[0]);
            textUI.enabled = true;
        }

        void PreviewMessageParts(string previewMessage)
        {
            textUI.text = previewMessage;
            // Alpha starts at 0 so the fade-in tween can raise it to 1 over fadeInDuration.
            textUI.color = new Color(textUI.color.r, textUI.color.g, textUI.color.b, 0.0f);
            LeanTween.value(gameObject, (float time) => { textUI.color = new Color(textUI.color.r, textUI.color.g, textUI.color.b, time); }, 0.0f, 1.0f, (float)TelopDisplayParameter.fadeInDuration).setEase(fadeInType);
            {
                // The text starts slideUpWidth below its resting place and moves up to it during
                // the fade-in.
                Vector3 startPosition = new Vector3(initialPosition.x, initialPosition.y - slideUpWidth, initialPosition.z);
                Vector3 endPositoin = initialPosition;
                LeanTween.value(gameObject, (float time) => { transform.localPosition = Vector3.Lerp(startPosition, endPositoin, time); }, 0.0f, 1.0f, (float)TelopDisplayParameter.fadeInDuration);
            }

            // Fires after the fade-in plus the display duration. It fades the text out and slides
            // it up by slideUpWidth only when another message follows, so the last message fades
            // in place.
            Observable.Timer(TimeSpan.FromSeconds(TelopDisplayParameter.fadeInDuration + TelopDisplayParameter.duration))
                .Subscribe(_ =>
                {
                    LeanTween.value(gameObject, (float time) => { textUI.color = new Color(textUI.color.r, textUI.color.g, textUI.color.b, 1.0f - time); }, 0.0f, 1.0f, (float)TelopDisplayParameter.fadeOutDuration);
                    if (currentTextIndex < textList.Length - 1)
                    {
                        Vector3 startPosition = initialPosition;
                        Vector3 endPositoin = new Vector3(initialPosition.x, initialPosition.y + slideUpWidth, initialPosition.z);
                        LeanTween.value(gameObject, (float time) => { transform.localPosition = Vector3.Lerp(startPosition, endPositoin, time); }, 0.0f, 1.0f, (float)TelopDisplayParameter.fadeInDuration);
                    }
                }).AddTo(disposable);

            // Fires once the fade-out should be over: with fade-in 0.5, duration 2 and fade-out
            // 0.5, that is 3 s after the message started.
            Observable.Timer(TimeSpan.FromSeconds(TelopDisplayParameter.fadeInDuration + TelopDisplayParameter.duration + TelopDisplayParameter.fadeOutDuration))
                .Subscribe(_ =>
                {
                    FinishPreviewMessageParts();
                }).AddTo(disposable);
        }

        void FinishPreviewMessageParts()
        {
            currentTextIndex += 1;
            // For a list of three messages, index values 1 and 2 schedule further messages, and
            // reaching 3 ends the run.
            if (currentTextIndex < textList.Length)
            {
                Observable.Timer(TimeSpan.FromSeconds(TelopDisplayParameter.displayInterval))
                    .Subscribe(_ =>
                    {
                        PreviewMessageParts(textList[currentTextIndex]);
                    }).AddTo(disposable);
            }
            else
            {
                Finish();
            }
        }

        public void Finish()
        {
            // Cancelling every tween on this object stops fades and slides midway. The disposable
            // check lets Finish be called repeatedly, including from OnDestroy.
            LeanTween.cancel(gameObject);
            if (disposable != null
                && !disposable.IsDisposed)
            {
                disposable.Dispose();
            }
            textUI.enabled = false;
        }
    }
}
