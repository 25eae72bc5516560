/*
 * Blends between RuntimeAnimatorControllers with a PlayableGraph whose mixer has two inputs. The
 * default controller starts on port 0, and each CrossFade connects the new controller to the other
 * port. OnUpdate must be called every frame: it shifts weight from the old port to the new one
 * over transitionDuration, then disconnects the old port. Once a finite duration plus
 * delayDuration has passed, it cross-fades back to the default controller and raises
 * onStartToPlayDefaultAutomatically. Elapsed time is Time.time minus starting.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Animations;

namespace Galvezo
{
    namespace Character
    {
        namespace Animation
        {
            class CrossFadePlayer : IDisposable
            {
                //アニメーションの持続時間が無限
                public static readonly TimeSpan infinityDuration = TimeSpan.MaxValue;

                private PlayableGraph graph;

                private AnimationMixerPlayable mixer;

                /// <summary>
                /// Zero means the new controller takes full weight at once, with no blend.
                /// </summary>
                private System.TimeSpan transitionDuration;

                /// <summary>
                /// How long the current controller plays before the automatic return to default.
                /// infinityDuration turns that return off.
                /// </summary>
                private System.TimeSpan duration;

                /// <summary>
                /// Extra time added to duration before the automatic return. Every CrossFade resets
                /// it to zero.
                /// </summary>
                private System.TimeSpan delayDuration;

                private float elapsed = 0;

                /// <summary>
                /// Time.time when the current controller counts as started, moved earlier by the
                /// shift.
                /// </summary>
                private float starting = 0;

                private bool inTransition = false;

                /// <summary>
                /// Port being faded out, or -1 once ResetAnimation has disconnected it.
                /// </summary>
                private int prevPort = 0;

                private int currentPort = 0;

                /// <summary>
                /// False until the first CrossFade connects a controller to port 1.
                /// </summary>
                private bool hasTwoInputs = false;

                public CrossFadePlayer(Animator animator, RuntimeAnimatorController defaultController)
                {
                    // Creates the graph with a two-input mixer as the animator's output.
                    mixer = AnimationPlayableUtilities.PlayMixer(animator, 2, out graph);

                    DefaultController = defaultController;

                    currentPort = 0;

                    graph.Connect(
                        AnimatorControllerPlayable.Create(graph, defaultController),
                        0,
                        mixer,
                        currentPort
                    );
                }

                /// <summary>
                /// デフォルトコントローラー
                /// </summary>
                /// <value>The default controller.</value>
                RuntimeAnimatorController DefaultController { get; set; }

                /// <summary>
                /// 遅延する持続時間
                /// </summary>
                /// <value>The duration.</value>
                public System.TimeSpan DelayDuration
                {
                    get
                    {
                        return delayDuration;
                    }
                    set
                    {
                        delayDuration = value;
                    }
                }

                /// <summary>
                /// アニメーションの持続時間が終了しデフォルトがクロスフェードした時
                /// </summary>
                public event System.Action onStartToPlayDefaultAutomatically;

                /// <summary>
                /// アニメーションをクロスフェードする
                /// </summary>
                /// <param name="controller">Controller.</param>
                /// <param name="transitionDuration">Transition duration.</param>
                /// <param name="duration">Duration.</param>
                /// <param name="shift">Shift.</param>
                public void CrossFade(RuntimeAnimatorController controller, TimeSpan transitionDuration, TimeSpan duration, TimeSpan shift)
                {
                    //もし前回の移行が続いてるなら一旦リセットして再度クロスフェードする
                    if (inTransition)
                    {
                        // Ends the unfinished blend first, so the old port is disconnected and
                        // free for the new controller.
                        ResetAnimation();
                    }

                    prevPort = currentPort;

                    if (!hasTwoInputs)
                    {
                        currentPort = 1;

                        graph.Connect(
                        AnimatorControllerPlayable.Create(graph, controller),
                        0,
                        mixer,
                        currentPort
                        );
                        hasTwoInputs = true;
                    }
                    else
                    {
                        //2つの入力があるならポートを入れ替える
                        currentPort = (prevPort == 0) ? 1 : 0;

                        // Clears whatever input is left on the target port before connecting the
                        // new controller.
                        graph.Disconnect(mixer, currentPort);

                        graph.Connect(
                        AnimatorControllerPlayable.Create(graph, controller),
                        0,
                        mixer,
                        currentPort
                        );
                    }

                    this.transitionDuration = transitionDuration;

                    this.duration = duration;

                    //遅延リセット
                    delayDuration = TimeSpan.Zero;

                    elapsed = 0;

                    // For example, a shift of 0.5 seconds makes elapsed start at 0.5, so the blend
                    // and the duration are already 0.5 seconds in.
                    starting = Time.time - (float)shift.TotalSeconds;

                    inTransition = true;

                    // Runs the first step at once, so weights are set this frame. With a zero
                    // transition, ResetAnimation gives the new port full weight right away.
                    OnUpdate();
                }

                /// <summary>
                /// Dispose this instance.
                /// </summary>
                public void Dispose()
                {
                    graph.Disconnect(mixer, currentPort);

                    graph.Destroy();
                }

                /// <summary>
                /// 再生する
                /// </summary>
                public void StartToPlay()
                {
                    graph.Play();
                }

                /// <summary>
                /// アニメーションを再生する
                /// </summary>
                /// <param name="controller">Controller.</param>
                /// <param name="duration">Duration.</param>
                /// <param name="shift">Shift.</param>
                public void Play(RuntimeAnimatorController controller, TimeSpan duration, TimeSpan shift)
                {
                    CrossFade(controller, TimeSpan.Zero, duration, shift);
                }

                /// <summary>
                /// 停止する
                /// </summary>
                public void Stop()
                {
                    graph.Stop();
                }

                /// <summary>
                /// 実行されるまでの時間設定
                /// </summary>
                /// <param name="time">Time.</param>
                public void SetTime(double time)
                {
                    // Advances the graph by the given seconds. Motion uses this for extra playback
                    // on top of normal play.
                    graph.Evaluate((float)time);
                }

                /// <summary>
                /// Update
                /// </summary>
                public void OnUpdate()
                {
                    //再生時間計算
                    elapsed = Time.time - starting;

                    if (inTransition)
                    {
                        TranslateAnimation();
                    }
                    //持続時間が終了したらデフォルトコントローラーでクロスフェード
                    else if (elapsed >= duration.TotalSeconds + delayDuration.TotalSeconds && duration < infinityDuration)
                    {
                        // Returns to default with a fixed 0.2 second blend and an infinite
                        // duration, so this branch does not fire again.
                        CrossFade(DefaultController, TimeSpan.FromSeconds(0.2), infinityDuration, TimeSpan.Zero);

                        // Raised without a null check, so a handler must already be attached.
                        onStartToPlayDefaultAutomatically();

                        // CrossFade has just set inTransition, so this call starts the blend.
                        TranslateAnimation();
                    }
                }

                /// <summary>
                /// アニメーションを移行する
                /// </summary>
                private void TranslateAnimation()
                {
                    // For example, with a transition of 0.2 seconds and elapsed 0.05, the old port
                    // gets weight 0.75 and the new port 0.25. After 0.2 seconds ResetAnimation
                    // runs instead.
                    if (transitionDuration != TimeSpan.Zero && elapsed <= transitionDuration.TotalSeconds)
                    {
                        float normalizedTrasitionTime = Mathf.Clamp01(elapsed / (float)transitionDuration.TotalSeconds);

                        //一つ前のアニメーションをクロスフェードで移行する
                        mixer.SetInputWeight(prevPort, 1 - normalizedTrasitionTime);
                        mixer.SetInputWeight(currentPort, normalizedTrasitionTime);
                    }
                    else
                    {
                        ResetAnimation();
                    }
                }

                /// <summary>
                /// アニメーションをリセットする
                /// </summary>
                private void ResetAnimation()
                {
                    //前のアニメーション削除
                    if (prevPort >= 0)
                    {
                        // Setting prevPort to -1 stops repeated resets from disconnecting the port
                        // again.
                        graph.Disconnect(mixer, prevPort);

                        prevPort = -1;
                    }

                    mixer.SetInputWeight(currentPort, 1.0f);

                    inTransition = false;
                }
            }
        }
    }
}
