/*
 * Popup that dismisses itself. Once the open animation on layer 0 finishes, it closes, and closing
 * replays the "PopUp" state backwards before the base close runs.
 */
using System.Collections;
using SolteRex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Dialog
{
    [RequireComponent(typeof(Animator))]
    public class CommonSimpleDialog : Window
    {
        [SerializeField] SyncText bodyText;

        Animator openAnimator;

        public CommonSimpleDialog()
        { }

        public override void OnOpen()
        {
            // Cached here because OnClose uses it, so OnClose must not run before OnOpen.
            openAnimator = base.GetComponent<Animator>();
            base.OnOpen();
            StartCoroutine(WaitContent());
        }

        public override void OnClose()
        {
            openAnimator.SetFloat("Speed", -1.0f);
            // Starts "PopUp" at its end (normalized time 1) with the Speed parameter set to -1, so
            // it plays back towards 0.
            openAnimator.Play(Animator.StringToHash("PopUp"), 0, 1.0f);
            StartCoroutine(WaitCloseAnimation());
        }

        IEnumerator WaitContent()
        {
            while (openAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
            {
                yield return null;
            }
            CloseWindow();
        }

        IEnumerator WaitCloseAnimation()
        {
            // base.OnClose is held back until the reversed animation reaches time 0.
            while (openAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.0f)
            {
                yield return null;
            }
            base.OnClose();
        }

        public void SyncText(MessageId id)
        {
            bodyText.Sync(id);
        }

        public void SetText(string message)
        {
            bodyText.text = message;
        }
    }

}
