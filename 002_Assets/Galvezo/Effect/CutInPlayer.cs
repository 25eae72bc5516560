/*
 * Plays Spine cut-in animations on a UI canvas through a lazily created singleton whose getter
 * also finds the parent canvas, trying "ActionCanvas" first and then "Canvas". The public Play
 * overloads send a cut-in name to either the skill-card lookup or the character lookup, and the
 * character lookup can layer a background, the main animation and a foreground. Each layer is
 * instantiated after an optional delay, parented to the canvas, and kept in a shared static list
 * until its animation completes and it is destroyed. IsLimited tints live and future cut-ins
 * half-transparent, and IsPlay switches playback off.
 */
using Galvezo.Asset;
using Spine.Unity;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Effect {
    public class CutInPlayer {

        public static CutInPlayer instance = null;
        /// <summary>
        /// The getter checks the parent Transform separately from the instance, so a destroyed
        /// canvas (which compares equal to null in Unity) is looked up again. If neither canvas
        /// exists, canvas.transform throws a NullReferenceException.
        /// </summary>
        public static CutInPlayer Instance {
            get {
                if (instance == null) {
                    instance = new CutInPlayer();
                }

                if (parent == null) {
                    var canvas = GameObject.Find("ActionCanvas");
                    if (canvas == null) canvas = GameObject.Find("Canvas");
                    parent = canvas.transform;
                }
                return instance;
            }
        }
        
        /// <summary>
        /// Only the Instance getter assigns this. Each cut-in is parented to whatever it holds when
        /// that cut-in's timer fires.
        /// </summary>
        private static Transform parent;

        /// <summary>
        /// When false, the Play overload that takes an onComplete callback calls it at once and
        /// returns true, without sound or animation.
        /// </summary>
        public static bool IsPlay = true;
        
        #region 限定キャラ用カットイン
        private static readonly Color limitedColor = new Color(1f, 1f, 1f, 0.5f);
        private static bool isLimited = false;
        /// <summary>
        /// Setting the flag recolors every cut-in still in playlist. Cut-ins spawned later pick up
        /// the tint when they are instantiated.
        /// </summary>
        public static bool IsLimited {
            get { return isLimited; }
            set {
                isLimited = value;
                var targetColor = isLimited ? limitedColor : Color.white;
                playlist.ForEach(x => x.color = targetColor);
            }
        }

        /// <summary>
        /// Holds each cut-in from instantiation until its animation completes, so IsLimited can
        /// recolor cut-ins that are already playing.
        /// </summary>
        private static List<SkeletonGraphic> playlist = new List<SkeletonGraphic>();
        #endregion

        /// <summary>
        /// Ignored unless the player is the local one and the name is non-empty. It plays the
        /// "animation" track at time scale 1, passes a no-op callback and discards the result.
        /// </summary>
        public void Play(string cutName, Galvezo.Scene.Action.PlayerCharacter player, float offsetTime = 0f) {
            if (!player.IsMyself) return;
            if (string.IsNullOrEmpty(cutName)) return;
            Play(cutName, "animation", 1, () => { }, offsetTime);
        }

        /// <summary>
        /// The sound plays before the prefab lookup, so it plays even when no prefab is found and
        /// false is returned. The name prefix selects the path, and the skill-card path returns
        /// false from both of its branches.
        /// </summary>
        public bool Play(string cutinName, string playAnimationName, float timeScale, System.Action onComplete, float offsetTime = 0f) {
            if (!IsPlay) {
                onComplete();
                return true;
            }
            Galvezo.Sound.SoundManager.Instance.PlayGameSe ("se_btl_common_ex_cut_in");
            if (cutinName.StartsWith(CutInLoader.SkillCardCutHeader))
                return PlaySkillCardSkill(cutinName, playAnimationName, timeScale, onComplete, offsetTime);
            else
                return PlayCharacterSkill(cutinName, playAnimationName, timeScale, onComplete, offsetTime);
        }

        /// <summary>
        /// The layers are scheduled back to front. Each one becomes the canvas's last child when
        /// its timer fires, so if the timers fire in scheduling order the foreground draws over the
        /// main cut-in. Only the main layer receives onComplete.
        /// </summary>
        private bool PlayCharacterSkill(string cutinName, string playAnimationName, float timeScale, System.Action onComplete, float offsetTime = 0f) {
            var prefab = CutInLoader.Instance.GetOrDefault(cutinName);
            if (prefab == null) return false;

            var bg = Galvezo.Asset.CutInLoader.Instance.GetOrDefaultBackground(cutinName);
            if (bg != null) {
                Play(bg, playAnimationName, timeScale, () => { }, offsetTime);
            }

            Play(prefab, playAnimationName, timeScale, onComplete, offsetTime);

            var fg = Galvezo.Asset.CutInLoader.Instance.GetOrDefaultForeground(cutinName);
            if (fg != null) {
                Play(fg, playAnimationName, timeScale, () => { }, offsetTime);
            }

            return true;
        }

        private bool PlaySkillCardSkill(string cutinName, string playAnimationName, float timeScale, System.Action onComplete, float offsetTime = 0f) {
            var prefab = CutInLoader.Instance.GetOrDefaultSkillCard(cutinName);
            if (prefab == null) return false;

            Play(prefab, playAnimationName, timeScale, onComplete, offsetTime);

            return false;
        }
        
        /// <summary>
        /// The delay is converted to a TimeSpan, so an offsetTime of 0.5 schedules the spawn 500 ms
        /// later. All setup happens inside the timer callback.
        /// </summary>
        private void Play(SkeletonGraphic prefab, string animationName, float timeScale, System.Action onComplete, float offsetTime) {
            System.TimeSpan t = System.TimeSpan.FromSeconds(offsetTime);
            Observable.Timer(t)
                .Subscribe(_ => {
                    var cutin = Object.Instantiate(prefab);
                    if (isLimited) cutin.color = limitedColor;
                    playlist.Add(cutin);
                    var cutinTrans = cutin.transform;
                    cutinTrans.SetParent(parent);
                    cutinTrans.localPosition = Vector3.zero;
                    cutinTrans.localScale = Vector3.one;
                    cutin.timeScale = timeScale;
                    cutin.startingAnimation = animationName;
                    // Runs after timeScale and startingAnimation are assigned, so the rebuilt
                    // skeleton starts with these values.
                    cutin.Initialize(true);

                    // The first completion invokes the callback, removes the cut-in from playlist
                    // and destroys it.
                    cutin.AnimationState.Complete += (__) => {
                        onComplete();

                        playlist.Remove(cutin);
                        Object.Destroy(cutin.gameObject);
                    };

                    // Every spawned layer triggers the filter pulse, so a cut-in with a background
                    // and a foreground triggers it three times.
                    var effect = Galvezo.Camera.ScreenFilterAnimation.Instance;
                    if (effect != null) {
                        effect.FilterInByFrameRate();
                        effect.FilterOutByFrameRate();
                    }
                });
        }
    }
}
