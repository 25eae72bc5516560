/*
 * Base for every UI window. It stores the type, layer and creation kind passed to Initialize and
 * plays optional open, close and back-key sounds. It also drives an Animator state named In
 * forward or backward with a completion callback. Closing goes through the callback given to
 * Initialize, or destroys the GameObject when none was given. PlayOutAnimation slides the window
 * left, after which In animations finish at once until PlayOutReverseAnimation brings it back.
 */
using System;
using Galvezo.Scene;
using Galvezo.Sound;
using Galvezo.Utility;
using UniRx;
using UnityEngine;

namespace Galvezo.UI
{
    public abstract class Window : MonoBehaviour
    {
        [SerializeField]
        protected string openSe; //開くSE
        [SerializeField]
        protected string closeSe; //閉じるSE
        [SerializeField]
        protected string backKeySe; // バックキーSE
        protected SceneController SceneController;
        /// <summary>
        /// Looked up on the singleton at each access rather than cached.
        /// </summary>
        protected Controller MainController { get { return SingletonMonoBehaviour<Controller>.Instance; } }

        public WindowType WindowType { get; private set; }
        public Layer CurrentLayer { get; private set; }
        public CreateType CurrentCreateType { get; private set; }

        Animator animator;

        /// <summary>
        /// Fetches the Animator on first use and caches it; it stays null if the GameObject has
        /// none.
        /// </summary>
        private Animator Animator
        {
            get
            {
                if (animator == null)
                {
                    animator = GetComponent<Animator>();
                }
                return animator;
            }
        }

        /// <summary>
        /// The single pending completion watch. Starting another animation with a callback disposes
        /// it, so an earlier callback that has not yet fired is dropped.
        /// </summary>
        IDisposable disposable;

        Action<Layer, Window> closeWindow;
        /// <summary>
        /// Cleared by PlayOutAnimation. While it is false, PlayAnimation skips the animation and
        /// reports completion at once.
        /// </summary>
        bool inDisplay = true;

        public void Initialize(WindowType type, Layer layer, CreateType createType, Action<Layer, Window> closeWindow = null)
        {
            WindowType = type;
            CurrentLayer = layer;
            CurrentCreateType = createType;
            // May be null, in which case CloseWindow falls back to destroying the GameObject.
            this.closeWindow = closeWindow;
        }

        public virtual void OnOpen()
        {
            // OPEN音を再生
            if (!string.IsNullOrEmpty(openSe))
            {
                SoundManager.Instance.PlaySystemSe(openSe);
            }
        }

        public virtual void OnActivate()
        {
        }

        public virtual void OnInactivate()
        {
        }

        public virtual void OnClose()
        {
            // CLOSE音を再生
            if (!string.IsNullOrEmpty(closeSe))
            {
                SoundManager.Instance.PlaySystemSe(closeSe);
            }

            // Destroying the GameObject also ends every subscription tied to it with AddTo.
            Destroy(gameObject);
        }

        public virtual bool OnBackKey()
        {
            return false;
        }

        public virtual void OnTapCloser()
        {
            // A tap on the closer behaves like the back key unless a subclass overrides this.
            OnBackKey();
        }

        void PlayAnimation(string name,float speed, Action onCompleted)
        {
            if (!inDisplay)
            {
                onCompleted?.Invoke();
                return;
            }
            
            // Without an Animator the callback is never invoked, unlike in the hidden case above.
            if (Animator == null)
            {
                return;
            }

            var reverse = speed < 0;

            // A negative speed starts the clip at normalized time 1 so it can run back to 0; for
            // example, speed 2 starts at 0 and speed -2 starts at 1. The speed is also handed to
            // the Animator as its Speed float.
            Animator.Play(name, 0, reverse ? 1 : 0);
            Animator.SetFloat("Speed", speed);

            if (onCompleted == null)
            {
                return;
            }

            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }

            // Reads normalizedTime each frame: forward play completes at 1 or above, reverse at 0
            // or below. The watch disposes itself before calling back, so onCompleted runs once.
            disposable = Animator.ObserveEveryValueChanged(x => x.GetCurrentAnimatorStateInfo(0).normalizedTime).Where(x => reverse ? x <= 0.0f : x >= 1.0f).Subscribe(_ =>
            {
                if (disposable != null)
                {
                    disposable.Dispose();
                    disposable = null;
                }
                onCompleted();
            }).AddTo(gameObject);
        }

        protected void PlayInAnimation(Action onCompleted = null)
        {
            PlayAnimation("In", 2f, onCompleted);
        }

        protected void PlayInReverseAnimation(Action onCompleted = null)
        {
            PlayAnimation("In", -2f, onCompleted);
        }

        protected void PlayOutAnimation(RectTransform root)
        {
            inDisplay = false;
            // Moves the root to an x of minus its own width over 0.2 seconds, for example -1080
            // for a rect 1080 wide.
            LeanTween.moveX(root, -root.rect.width,0.2f);
        }

        protected void PlayOutReverseAnimation(RectTransform root)
        {
            inDisplay = true;
            // Returns x to 0 and re-enables the In animations.
            LeanTween.moveX(root, 0f, 0.2f);
        }

        /// <summary>
        /// Uses either the owner's close callback or a plain Destroy; OnClose is not called on the
        /// fallback path.
        /// </summary>
        public void CloseWindow()
        {
            (closeWindow ?? ((layer, win) => { Destroy(this.gameObject); }))(CurrentLayer, this);
        }

        public void SetSceneController(SceneController sceneController)
        {
            SceneController = sceneController;
        }

        protected void PlayBackKeySe()
        {
            // バックキーで閉じるSEを再生
            if (!string.IsNullOrEmpty(backKeySe))
            {
                SoundManager.Instance.PlaySystemSe(backKeySe);
            }
        }
    }
}
