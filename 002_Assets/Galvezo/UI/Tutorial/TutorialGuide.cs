/*
 * Fades a guide image in on Start, up to the alpha it was authored with. On Disappear it removes
 * its content, fades out and destroys itself. Both fades are LeanTween tweens bound to this
 * GameObject, so cancelling by GameObject stops whichever one is running.
 */
using Galvezo.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Tutorial
{
    public class TutorialGuide : MonoBehaviour
    {
        Image myImage;
        float maxAlpha;

        [SerializeField]
        float appearTime = 0.5f;

        [SerializeField]
        LeanTweenType appearTweenType = LeanTweenType.easeOutCubic;

        [SerializeField]
        float disappearTime = 0.2f;

        [SerializeField]
        LeanTweenType disappearTweenType = LeanTweenType.easeOutQuad;

        void Start()
        {
            myImage = GetComponent<Image>();
            maxAlpha = myImage.color.a;
            myImage.color = new Color(myImage.color.r, myImage.color.g, myImage.color.b, 0f);

            LeanTween.value(gameObject, (alpha) =>
            {
                myImage.color = new Color(myImage.color.r, myImage.color.g, myImage.color.b, alpha);
            }, 0f, maxAlpha, appearTime).setEase(appearTweenType);
        }

        public void Disappear()
        {
            // 表示内容を非表示にする
            foreach (Transform transform in transform)
            {
                Destroy(transform.gameObject);
            }
            // 遷移途中の場合処理を中断する
            LeanTween.cancel(gameObject);
            // Stops the image from catching taps during the fade-out. The fade starts from the
            // current alpha, so cutting the fade-in short causes no jump.
            myImage.raycastTarget = false;

            LeanTween.value(gameObject, (alpha) =>
            {
                myImage.color = new Color(myImage.color.r, myImage.color.g, myImage.color.b, alpha);
            }, myImage.color.a, 0f, disappearTime).setEase(disappearTweenType).setOnComplete(()=> 
            {
                Destroy(gameObject);
            });
        }
    }
}
