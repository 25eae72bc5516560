/*
 * Plays animations on the SkeletonGraphic attached to the same object. The Skeleton property
 * fetches the component on first use and initialises it if needed. Every Play overload ends in
 * Play(string, Action), which restarts track 0 from the setup pose using the current Loop and
 * Delay values, so set those before calling.
 */
using Spine;
using Spine.Unity;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Utility
{
    /// <summary>
    /// Spineを操作するコンポーネント
    /// </summary>
    [RequireComponent(typeof(SkeletonGraphic))]
    public class SpineUIController : MonoBehaviour
    {
        SkeletonGraphic _skeleton;
        float _delay;
        bool _loop;

        public SkeletonGraphic Skeleton
        {
            get
            {
                if (_skeleton == null)
                {
                    _skeleton = GetComponent<SkeletonGraphic>();
                    if (!_skeleton.IsValid) _skeleton.Initialize(false);
                }

                return _skeleton;
            }
        }

        public float Delay
        {
            get { return _delay; }
            set { _delay = value; }
        }

        public bool Loop
        {
            get { return _loop; }
            set { _loop = value; }
        }

        /// <summary>
        /// 最初に登録しているAnimationを再生する
        /// </summary>
        /// <param name="onComplete">終了時のリアクト</param>
        public void Play(Action onComplete = null)
        {
            Play(Skeleton.SkeletonData.animations.First().name, onComplete);
        }

        /// <summary>
        /// ランダムなAnimationを再生する
        /// </summary>
        /// <param name="onComplete">終了時のリアクト</param>
        public void PlayRandom(Action onComplete = null)
        {
            // Random.Range with int bounds excludes the upper bound, so with three animations the
            // index is 0, 1 or 2. With no animations, ElementAt throws.
            int random = UnityEngine.Random.Range(0, Skeleton.SkeletonData.animations.Count);
            Play(Skeleton.SkeletonData.animations.ElementAt(random).name, onComplete);
        }

        /// <summary>
        /// Animationを再生する
        /// </summary>
        /// <param name="animationName">Animation名</param>
        /// <param name="onComplete">終了時のリアクト</param>
        public void Play(string animationName, Action onComplete = null)
        {
            Skeleton.AnimationState.ClearTracks();

            Skeleton.Skeleton.SetToSetupPose(); // これをしないとupdateでエラー

            // A null or empty name falls back to the first animation in the data, which throws if
            // the data has none.
            if (string.IsNullOrEmpty(animationName))
                animationName = Skeleton.SkeletonData.animations.First().name;

            TrackEntry trackEntry = Skeleton.AnimationState.SetAnimation(0, animationName, Loop);
            trackEntry.delay = Delay;

            if (onComplete != null)
            {
                // With Loop set, Spine raises Complete at the end of every loop, so the callback
                // can run many times.
                trackEntry.Complete += entry => onComplete();
            }

            // Advancing by zero seconds applies the new track now, so the first rendered frame
            // already shows it.
            Skeleton.Update(0);
        }

        /// <summary>
        /// Animationを再生する
        /// </summary>
        /// <param name="asset">Spineのアセット</param>
        /// <param name="animationName">Animation名</param>
        /// <param name="onComplete">終了時のリアクト</param>
        public void Play(SkeletonDataAsset asset, string animationName, Action onComplete = null)
        {
            Skeleton.Clear();
            Skeleton.skeletonDataAsset = asset;
            // Clearing startingAnimation keeps Initialize from starting an animation on its own;
            // Initialize(true) then rebuilds the skeleton from the new asset before the Play call
            // below.
            Skeleton.startingAnimation = string.Empty;
            Skeleton.Initialize(true);
            Skeleton.SetMaterialDirty();
            Play(animationName, onComplete);
        }
    }
}
