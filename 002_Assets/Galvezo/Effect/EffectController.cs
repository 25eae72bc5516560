/*
 * Drives an effect's Animators and root ParticleSystems on a manually advanced clock, so the
 * effect can be paused, slowed or skipped ahead. Awake wraps each child Animator's controller in a
 * manually updated PlayableGraph, collects the root particle systems and starts playback. Each
 * Update gathers this frame's scaled delta plus any pending Skip seconds into time, advances every
 * graph and particle system by that amount, then clears it. OnDestroy releases the graphs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

namespace Galvezo.Effect
{
	/// <summary>
	/// エフェクトを制御するクラス
	/// エフェクトのモデルのインポートについて
	/// 1. マテリアルのインポートでMaterial Generationを_EFFECTに設定すること
	/// 2. アニメーションクリップはAnimationTypeを汎用に設定し、Loop Timeにチェックを入れないこと；一時停止と速度行が機能しない可能性があります
	/// </summary>
	public class EffectController : MonoBehaviour
	{
        private bool isPlaying;
		private List<EffectAnimator> animators = new List<EffectAnimator>();
		private List<ParticleSystem> rootParticleSystems = new List<ParticleSystem>();
		/// <summary>
		/// Holds the step for the current frame, not a running clock; elapsed is the running sum.
		/// </summary>
		private TimeSpan time = TimeSpan.Zero;
		private TimeSpan elapsed = TimeSpan.Zero;

		private float playSpeed = 1;
		/// <summary>
		/// The value both sets Animator.speed and scales the delta in Update. Pause zeroes
		/// Animator.speed but leaves this field alone, so Play can restore it.
		/// </summary>
		public float PlaySpeed {
			get {
				return playSpeed;
			}
			set {
				playSpeed = value;
				for (int i = 0; i < animators.Count; i++) {
					animators[i].animator.speed = playSpeed;
				}
			}
		}

		/// <summary>
		/// 初期化を行う
		/// </summary>
		private void Awake()
		{
			var childAnimators = GetComponentsInChildren<Animator>();
			if (childAnimators != null && childAnimators.Length > 0) {
				var ret = childAnimators.Select(child => {
					var controller = child.runtimeAnimatorController;
					if (controller != null) {
						PlayableGraph graph;
						// The graph is set to Manual update mode, so it moves forward only when
						// OnUpdate calls Evaluate.
						var playable = AnimationPlayableUtilities.PlayAnimatorController(child, controller, out graph);
						var anime = new EffectAnimator() { animator = child, graph = graph, playable = playable };
						anime.graph.SetTimeUpdateMode(DirectorUpdateMode.Manual);
						anime.graph.Play();
						return anime;
					}
					return null;
				})
				.Where(x => x != null);
				animators.AddRange(ret);
			}

			var ps = GetComponent<ParticleSystem>();
			// When this object is itself a root system, only it is collected, since Simulate with
			// children covers its sub-systems. Otherwise every child system whose parent has no
			// ParticleSystem is collected.
			if (ps != null && IsRootParticleSystem(ps)) {
				rootParticleSystems.Add(ps);
			} else {
				var childPss = GetComponentsInChildren<ParticleSystem>();
				if (childPss != null && childPss.Length > 0) {
					var ret = childPss
						.Where(x => IsRootParticleSystem(x));
					rootParticleSystems.AddRange(ret);
				}
			}

            // OnUpdate runs with time at zero, which applies the initial pose before the first
            // frame.
            Play();
            OnUpdate();
		}
        
		/// <summary>
		/// 更新を行う
		/// </summary>
		private void Update()
		{
            if (isPlaying) {
                // For example, a deltaTime of 0.016 at PlaySpeed 0.5 adds 0.008 s. While paused,
                // only Skip seconds are added, so Skip still moves a paused effect forward.
                time += TimeSpan.FromSeconds(Time.deltaTime * PlaySpeed);
                elapsed += time;
            }
            OnUpdate();
            // Clearing time here makes each Skip amount apply exactly once.
            time = TimeSpan.Zero;
		}

		/// <summary>
		/// 破棄時に保持しているデータを破棄する
		/// </summary>
		private void OnDestroy() {
			for (int i = 0; i < animators.Count; i++) {
				animators[i].graph.Destroy();
			}
		}

		/// <summary>
		/// 再生を行う
		/// </summary>
		public void Play()
		{
            isPlaying = true;
			for (int i = 0; i < animators.Count; i++) {
				animators[i].animator.speed = PlaySpeed;
			}
		}

		/// <summary>
		/// 再生の一時停止を行う
		/// </summary>
		public void Pause()
		{
            isPlaying = false;
			// Animatorは一時停止が効かないので速度で代替する
			for (int i = 0; i < animators.Count; i++) {
				animators[i].animator.speed = 0;
			}
		}
        
		/// <summary>
		/// 任意の秒数だけ時刻を進める
		/// </summary>
		public void Skip(float seconds) {
			time += TimeSpan.FromSeconds(seconds);
		}

        private void OnUpdate() {
            for (int i = 0; i < animators.Count; i++) {
                // Evaluate takes a delta, not an absolute time, so each graph advances by this
                // frame's step.
                animators[i].graph.Evaluate((float)time.TotalSeconds);
            }
            // AnimatorのにParticleSystemが含まれている可能性があるので
            for (int i = 0; i < rootParticleSystems.Count; i++) {
                // 処理の目的こだわらないなら自動でシミュレートさせれば良い時もあるが、スクラブ処理を実現するために個別に呼ぶ
                rootParticleSystems[i].Simulate((float)time.TotalSeconds, true, false);
            }
        }

		private bool IsRootParticleSystem(ParticleSystem ps) {
			var parent = ps.transform.parent;
			// A system counts as a root when it has no parent or its parent has no ParticleSystem.
			return parent == null || parent.GetComponent<ParticleSystem>() == null;
		}

		private class EffectAnimator {
			public Animator animator;
			public PlayableGraph graph;
			public AnimatorControllerPlayable playable;
		}
	}
}
