/*
 * A two-button choice panel opens by scaling its height up from zero while tweening the viewport's
 * top offset to -260. It then accepts one answer and closes the same way before reporting it.
 * onFinish doubles as the pending-choice flag: Setup sets it, and whichever of OnClick or Skip
 * takes it first clears it, so each Setup reports one result.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Galvezo.UI.Skit
{
    /// <summary>
    /// 選択肢を表示・管理するクラス
    /// </summary>
    public class ChoiceContent : MonoBehaviour
    {
        [SerializeField] Button choiceButtonA;
        [SerializeField] Button choiceButtonB;

        CompositeDisposable disposable = new CompositeDisposable();
        System.Action<bool> onFinish;
        RectTransform viewport;

        /// <summary>
        /// 選択肢を表示するよう指示する
        /// </summary>
        /// <param name="textA">選択肢A</param>
        /// <param name="textB">選択肢B</param>
        /// <param name="viewport">背面表示に使用するViewport</param>
        /// <param name="onFinish">コンプリート時の処理</param>
        public void Setup(string textA, string textB, RectTransform viewport, System.Action<bool> onFinish)
        {
            // A null or empty text hides its button, and no click handler is attached for a hidden
            // button later.
            choiceButtonA.gameObject.SetActive(!string.IsNullOrEmpty(textA));
            if (choiceButtonA.gameObject.activeSelf) choiceButtonA.transform.Find("label_choice").GetComponent<SyncText>().text = textA;

            choiceButtonB.gameObject.SetActive(!string.IsNullOrEmpty(textB));
            if (choiceButtonB.gameObject.activeSelf) choiceButtonB.transform.Find("label_choice").GetComponent<SyncText>().text = textB;

            this.onFinish = onFinish;
            this.viewport = viewport;

            SetViewportOffset(260f, .15f);
            // Handlers are attached only after the 0.15 s opening scale, so clicks during the
            // animation are ignored.
            SetRectSize(Vector2.right, Vector2.one, .15f).setOnComplete(() => SetupInternal());
        }

        void SetupInternal()
        {
            if (choiceButtonA.gameObject.activeSelf)
                choiceButtonA.OnClickAsObservable().Subscribe(_ => OnClick(true)).AddTo(disposable);

            if (choiceButtonB.gameObject.activeSelf)
                choiceButtonB.OnClickAsObservable().Subscribe(_ => OnClick(false)).AddTo(disposable);
        }

        /// <summary>
        /// スキップ処理を行う
        /// </summary>
        public void Skip()
        {
            if (onFinish == null) return;

            // Clear disposes the click subscriptions but leaves the CompositeDisposable usable for
            // the next Setup.
            disposable.Clear();

            SetRectSize(Vector2.one, Vector2.right, .15f);
            SetViewportOffset(72f, .15f);

            // Unlike OnClick, Skip reports its result, always true, at once, without waiting for
            // the closing tweens.
            onFinish(true);
            onFinish = null;
        }

        void OnClick(bool choice)
        {
            if (onFinish == null) return;

            disposable.Clear();

            SetRectSize(Vector2.one, Vector2.right, .15f);
            SetViewportOffset(72f, .15f).setOnComplete(() =>
            {
                // The callback is copied and cleared before it is invoked, so a Skip during the
                // closing tween reports first, and this completion then finds null and does
                // nothing.
                var finish = onFinish;
                onFinish = null;
                if (finish != null) finish(choice);
            });
        }

        LTDescr SetRectSize(Vector2 startSize, Vector2 finishSize, float duration)
        {
            var rectTransform = GetComponent<RectTransform>();
            rectTransform.localScale = startSize;
            return LeanTween.scale(rectTransform, finishSize, duration);
        }

        LTDescr SetViewportOffset(float offsetY, float duraction)
        {
            float x = viewport.offsetMax.x, y = viewport.offsetMax.y;
            return LeanTween.value(viewport.gameObject, val => viewport.offsetMax = new Vector2(x, val), y, -offsetY, duraction);
        }
    }
}
