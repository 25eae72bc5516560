/*
 * Plays one character's motions through a CrossFadePlayer, looking up animator controllers by
 * motion name. It plays matching sound effects through MotionSePlayer and handles run/wait
 * switching, pauses and playback speed. Nothing takes effect until Initialize starts the graph and
 * subscribes OnUpdate to every frame. Playback speed comes from an extra graph evaluation each
 * frame. While Freezing is set, only motions whose name contains "blow" can be started.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

using Galvezo.Sound;

namespace Galvezo
{
    namespace Character
    {
        namespace Animation
        {
            public class Motion : IDisposable
            {
                /// <summary>
                /// Keys into the controllers dictionary; the wait motion is also the default
                /// controller.
                /// </summary>
                public const string waitMotionName = "motion_wait";
                public const string runMotionName = "motion_move";
                public const string damageMotionName = "motion_damage";
                public const string damageLoopMotionName = "motion_damage_loop";
                public const string blowMotionName = "motion_blow";
                public const string blowWakeupMotionName = "motion_blow_wakeup";
                public const string entryMotionName = "player_motion_entry";
                public const string leaveMotionName = "player_motion_leave";

                //アニメーションの持続時間が無限
                public static readonly TimeSpan infinityDuration = CrossFadePlayer.infinityDuration;

                CrossFadePlayer player;

                MotionSePlayer sePlayer = new MotionSePlayer();

                //初期化したか
                bool isInitialized = false;

                //再生状態
                bool isRunning = false;

                //休止
                bool isPausing = false;

                IDisposable updatingDisposable;


                // 移動中の速度係数
                float runSpeedMultiplier = 1.0f;

                float speedMultiplier = 1.0f;

                /// <summary>
                /// RuntimeAnimatorControllerリソースのディクショナリ
                /// </summary>
                Dictionary<string, RuntimeAnimatorController> controllers;

                float directorLocalTime = 0f;

                /// <summary>
                /// アニメーションが止まっている間固定されるか
                /// </summary>
                public bool Freezing { get; set; }

                public float RunSpeedMultiplier
                {
                    get
                    {
                        return runSpeedMultiplier;
                    }

                    set
                    {
                        runSpeedMultiplier = value;
                    }
                }

                public float SpeedMultiplier
                {
                    get
                    {
                        return speedMultiplier;
                    }

                    set
                    {
                        speedMultiplier = value;
                    }
                }

                /// <summary>
                /// Each frame this advances the blend, then, unless paused, evaluates the graph by
                /// deltaTime × (speed − 1) more. For example, speed 1.5 with a deltaTime of 0.016
                /// adds 0.008 seconds, so the motion plays at 1.5 times its normal rate.
                /// </summary>
                void OnUpdate(long count)
                {
                    if (!isInitialized)
                    {
                        return;
                    }

                    //実行するタイミング
                    player.OnUpdate();

                    if (!isPausing)
                    {
                        //速度計算
                        if (SpeedMultiplier != 1.0f)
                        {
                            player.SetTime(Time.deltaTime * (SpeedMultiplier - 1));
                        }
                        else
                        {
                            player.SetTime(0);
                        }
                    }
                }

                public void Initialize(
                    Animator animator,
                    Dictionary<string, RuntimeAnimatorController> controllers,
                    string modelId
                )
                {
                    this.controllers = controllers;

                    // The dictionary must contain motion_wait, or the indexer throws
                    // KeyNotFoundException.
                    player = new CrossFadePlayer(animator, controllers[waitMotionName]);

                    //アニメーションが終了して、自動的に切り替わった時イベント
                    player.onStartToPlayDefaultAutomatically += () =>
                    {
                        isRunning = false;
                    };

                    //モーションに付随するサウンドを再生するためにキャラクターIDを渡す
                    int index = modelId.IndexOf('_');
                    sePlayer.characterId = modelId.Substring(index + 1);

                    player.StartToPlay();

                    // The subscription is kept so Dispose can stop the per-frame updates.
                    updatingDisposable = Observable.EveryUpdate().Subscribe(OnUpdate);

                    this.isInitialized = true;
                }

                /// <summary>
                /// Keys already present keep their controller. Initialize must have run first, so
                /// that controllers is not null.
                /// </summary>
                public void AddAnimatorControllers(Dictionary<string, RuntimeAnimatorController> controllers)
                {
                    foreach (var controller in controllers)
                    {
                        if (!this.controllers.ContainsKey(controller.Key))
                        {
                            this.controllers.Add(controller.Key, controller.Value);
                        }
                    }
                }

                /// <summary>
                /// アニメーションをクロスフェードする
                /// </summary>
                /// <param name="name">Name.</param>
                /// <param name="duration">Duration.</param>
                /// <param name="transition">Transition.</param>
                /// <param name="shift">Shift.</param>
                public void CrossFade(string name, TimeSpan duration, TimeSpan transition, TimeSpan shift, float speed)
                {
                    // Any name containing "blow", such as motion_blow or motion_blow_wakeup, still
                    // plays while Freezing is set.
                    bool isBlown = name.Contains("blow");

                    //初期化が完了してない||フリージング状態で吹き飛び以外
                    if (!isInitialized || (Freezing && !isBlown))
                    {
                        return;
                    }

                    // An unknown name only logs a warning; the current motion keeps playing.
                    if (!controllers.ContainsKey(name))
                    {
                        Debug.LogWarningFormat("Not found motion: {0}.", name);
                        return;
                    }

                    // モーションの効果音再生
                    if (controllers[name].animationClips.Length >= 1)
                    {
                        sePlayer.PlayMotionSe(name, controllers[name].animationClips[0].length);
                    }
                    else
                    {
                        sePlayer.PlayMotionSe(name, 0);
                    }

                    player.CrossFade(controllers[name], transition, duration, shift);

                    // Cleared on every change; SetRunSpeed sets it again after its own call.
                    isRunning = false;

                    directorLocalTime += (float)shift.TotalSeconds;

                    // Stored for OnUpdate to use on following frames.
                    SpeedMultiplier = speed;
                }

                /// <summary>
                /// アニメーションをクロスフェードする
                /// </summary>
                /// <param name="name">Name.</param>
                /// <param name="duration">Duration.</param>
                /// <param name="transition">Transition.</param>
                public void CrossFade(string name, TimeSpan duration, TimeSpan transition, float speed)
                {
                    CrossFade(name, duration, transition, TimeSpan.Zero, speed);
                }

                /// <summary>
                /// デフォルトのアニメーションをクロスフェードする
                /// </summary>
                public void CrossFadeToDefault()
                {
                    // Blends to wait over 0.1 seconds with infinite duration and normal speed.
                    CrossFade(waitMotionName, infinityDuration, TimeSpan.FromSeconds(0.1), 1.0f);

                    isRunning = false;
                }

                /// <summary>
                /// 再生
                /// </summary>
                /// <param name="speed">Speed.</param>
                public void SetRunSpeed(float speed)
                {
                    if (!isInitialized || Freezing)
                    {
                        return;
                    }

                    // Acts only on a change. A positive speed while not running starts the run
                    // motion, and zero or below while running returns to wait. Repeated calls with
                    // the same sign do nothing.
                    if (speed > 0 && !isRunning)
                    {
                        SpeedMultiplier = RunSpeedMultiplier;

                        CrossFade(runMotionName, infinityDuration, TimeSpan.FromSeconds(0.2), RunSpeedMultiplier);

                        isRunning = true;
                    }
                    else if (speed <= 0 && isRunning)
                    {
                        SpeedMultiplier = 1.0f;

                        CrossFade(waitMotionName, infinityDuration, TimeSpan.FromSeconds(0.2), 1.0f);

                        isRunning = false;
                    }
                }

                /// <summary>
                /// アニメーションを休止する
                /// </summary>
                public void Pause(TimeSpan duration)
                {
                    // The flag is set even before Initialize, so speed evaluation stays off until
                    // Resume.
                    isPausing = true;

                    if (!isInitialized)
                    {
                        return;
                    }

                    // The pause length is added to the current motion's duration, so the automatic
                    // return waits that much longer. The next CrossFade resets it.
                    player.DelayDuration = duration;

                    player.Stop();
                }

                /// <summary>
                /// 再開する
                /// </summary>
                public void Resume()
                {
                    isPausing = false;

                    // player is null before Initialize and after Dispose.
                    if (player != null)
                    {
                        player.StartToPlay();
                    }
                }

                /// <summary>
                /// 初期化してない状態にする
                /// </summary>
                public void Clear()
                {
                    // Marked uninitialized first, so OnUpdate, CrossFade and SetRunSpeed ignore
                    // calls. Initialize must run again afterwards.
                    isInitialized = false;

                    Dispose();
                }

                /// <summary>
                /// モーションを完全削除する
                /// </summary>
                public void Dispose()
                {
                    // Both references are cleared after disposal, so a repeated call skips them.
                    if (player != null)
                    {
                        player.Dispose();
                        player = null;
                    }

                    if (updatingDisposable != null)
                    {
                        updatingDisposable.Dispose();
                        updatingDisposable = null;
                    }

                    sePlayer.Dispose();
                }
            }
        }
    }
}
