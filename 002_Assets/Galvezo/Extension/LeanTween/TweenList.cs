/*
 * Plays a list of LeanTween animations on one GameObject, each configured per entry in the
 * inspector. TweenList starts every entry together at Start and counts completions. When loop is
 * set, it restarts the whole batch once all of them have finished. Each TweenListComponent first
 * receives the target through Initialize and is then turned into a running tween by StartTween.
 * Destroying the target or this component cancels the target's tweens and clears the tween list,
 * which stops further restarts.
 */
namespace Galvezo.Extension.LeanTween
{
    using System.Collections.Generic;
    using System.Linq;
    using UniRx;
    using UniRx.Triggers;
    using UnityEngine;
    
    [System.Serializable]
    public class TweenListComponent
    {
        /// <summary>
        /// LeanTweenアニメーションの種類
        /// </summary>
        public TweenValueType type;

        /// <summary>
        /// LeanTweenアニメーションイージング
        /// </summary>
        public LeanTweenType tweenType;

        /// <summary>
        /// アニメーション対象の値の遷移の開始値
        /// </summary>
        public float start;

        /// <summary>
        /// 実行するアニメーションの時間
        /// </summary>
        public float duration;

        /// <summary>
        /// アニメーション対象の値の遷移した時の最終値
        /// </summary>
        public float to;
        
        /// <summary>
        /// アニメーション対象
        /// </summary>
        private GameObject target;

        /// <summary>
        /// アニメーション対象を設定する
        /// </summary>
        public void Initialize(GameObject target)
        {
            this.target = target;
        }
        
        /// <summary>
        /// Picks the LeanTween call for the configured axis and kind, tweening the local position,
        /// rotation or scale component toward to over duration seconds. Initialize must run first
        /// so that target is set.
        /// </summary>
        public LTDescr StartTween()
        {
            LTDescr tweenDescriptor;
            switch (type)
            {
                case TweenValueType.MoveX:
                    tweenDescriptor = global::LeanTween.moveLocalX(target, to, duration);
                    break;
                
                case TweenValueType.MoveY:
                    tweenDescriptor = global::LeanTween.moveLocalY(target, to, duration);
                    break;
                
                case TweenValueType.MoveZ:
                    tweenDescriptor = global::LeanTween.moveLocalZ(target, to, duration);
                    break;
                
                case TweenValueType.RotateX:
                    tweenDescriptor = global::LeanTween.rotateX(target, to, duration);
                    break;

                case TweenValueType.RotateY:
                    tweenDescriptor = global::LeanTween.rotateY(target, to, duration);
                    break;

                case TweenValueType.RotateZ:
                    tweenDescriptor = global::LeanTween.rotateZ(target, to, duration);
                    break;

                case TweenValueType.ScaleX:
                    tweenDescriptor = global::LeanTween.scaleX(target, to, duration);
                    break;
                
                case TweenValueType.ScaleY:
                    tweenDescriptor = global::LeanTween.scaleY(target, to, duration);
                    break;

                case TweenValueType.ScaleZ:
                    tweenDescriptor = global::LeanTween.scaleZ(target, to, duration);
                    break;
                
                default:
                    // Any other type runs an empty delayed call, so the entry only takes up time
                    // and still reports completion.
                    tweenDescriptor = global::LeanTween.delayedCall(duration, () =>
                    {
                            
                    });
                    break;
            }
      
            tweenDescriptor.setEase(tweenType);
            // start is applied as a delay before the tween begins, not as its starting value.
            tweenDescriptor.setDelay(start);

            return tweenDescriptor;
        }
    }
    
    public class TweenList : MonoBehaviour
    {
        [SerializeField]
        public GameObject target;
        
        [SerializeField]
        public bool loop;

        /// <summary>
        /// LeanTweenアニメーション設定
        /// </summary>
        [SerializeField]
        public List<TweenListComponent> tweens;
        
        /// <summary>
        /// 起動中の LeanTweenの一覧
        /// </summary>
        private List<LTDescr> leanTweens;
        
        /// <summary>
        /// アニメーション終了のカウント
        /// </summary>
        private int finishedCount;
        
        private void Start()
        {
            // With no entries nothing starts and leanTweens stays null, so Update does nothing.
            if (this.tweens == null || tweens.Count <= 0)
            {
                return;
            }
            
            StartTweens();
        }

        private void StartTweens()
        {
            // The counter and list are reset so that a looped restart counts only the new batch.
            finishedCount = 0;
            leanTweens = new List<LTDescr>();
            
            foreach (var tween in tweens)
            {
                tween.Initialize(target);
                var leanTween = tween.StartTween();
                // Every finished tween bumps the shared counter that Update compares against the
                // batch size.
                leanTween.setOnComplete(() =>
                {
                    finishedCount++;
                });

                leanTweens.Add(leanTween);

                // Destroying the target runs OnDestroy, which cancels its tweens and nulls the
                // list so Update stops.
                target.OnDestroyAsObservable().Subscribe(_ => 
                {
                    OnDestroy();
                });
            }
        }

        private void Update()
        {
            if (leanTweens == null)
            {
                return;
            }
            
            // A restart happens only after every tween of the batch has completed; e.g. with three
            // entries, the third completion makes finishedCount 3 and the next frame starts a
            // fresh batch.
            if (loop && leanTweens.Count == finishedCount)
            {
                StartTweens();
            }
        }

        private void OnDestroy()
        {
            // Cancels every LeanTween on the target, not only the ones this list started.
            global::LeanTween.cancel(target);
            leanTweens = null;
        }
    }
}
