/*
 * Shows one floating damage number. Play stops any earlier watcher, writes the text (wrapped in
 * criticalFormat when critical), turns the text toward the main camera and restarts an animator
 * state. It then calls onFinish once layer 0's normalizedTime reaches 1, so the owner can return
 * the text to its pool.
 */
using System;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;

namespace Galvezo.Effect.Damage
{
    public class Text : MonoBehaviour
    {
        [SerializeField] private TextMeshPro damageText;

        [SerializeField] private string criticalFormat = "<size=7>{0}</size><br><align=\"center\"><size=3.5>CRITICAL</size></align>";
        
        [SerializeField] private Animator animator;
        
        /// <summary>
        /// Reads layer 0 only. The result is true while the current state has not yet reached its
        /// end.
        /// </summary>
        public bool IsPlay => animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1;

        private IDisposable disposable;

        public void Play(bool isTotal, bool critical, string damageText, Vector3 position, Material material, string animationName, Action<Text> onFinish) {
            // A pooled text can be replayed before it finishes. Disposing first keeps the earlier
            // onFinish from firing.
            Dispose();
            if (!critical)
                this.damageText.text = damageText;
            else
                this.damageText.text = string.Format(criticalFormat, damageText);
            this.damageText.fontMaterial = material;
            // Rebuilds the mesh now so the new string and material show up without waiting for
            // TextMeshPro's own update.
            this.damageText.ForceMeshUpdate();
            
            transform.position = position;
            // Looks at a point one unit along the camera's forward direction, so the text's
            // forward axis matches the camera's and the text faces the same way as the view.
            transform.LookAt(new Vector3(position.x, position.y, position.z) + 
                    UnityEngine.Camera.main.transform.TransformDirection(new Vector3(0, 0, 1)));
            
            animator.Play(animationName, 0, 0);

            // Polls normalizedTime every frame. Disposing inside the callback makes onFinish run
            // once, and AddTo ends the subscription if the object is destroyed.
            disposable = animator.ObserveEveryValueChanged(anime => anime.GetCurrentAnimatorStateInfo(0).normalizedTime)
                .Where(value => value >= 1)
                .Subscribe(_ => {
                    Dispose();
                    onFinish(this);
                }).AddTo(gameObject);
        }

        private void Dispose() {
            if (disposable == null) return;
            disposable.Dispose();
            disposable = null;
        }
    }
}
