/*
 * Plays queued reaction effects one at a time per character, keyed by character id. Play only
 * enqueues; Update dequeues at most one effect per character each call, and only once more than
 * 0.3 seconds have passed since that character's previous effect. Each effect gets a clock built
 * from the shared updatable stream and is disposed by a timer after 2 seconds for COUNTER or 1.5
 * seconds otherwise. The two static methods map the three reaction types to effect ids and back.
 */
namespace Galvezo.Scene.Action.Gokui
{
using System;
	using System.Collections.Generic;
	using Galvezo.Battle.Enchant;
	using SolteRex.Action;
	using UniRx;
	using UnityEngine;

	/// <summary>
	/// 魔法反射を再生するキュー
	/// </summary>
	class ReactionEffectQueue
	{
		/// <summary>
		/// 魔法反射
		/// </summary>
		public struct Parameter
		{
			public EnchantReactionEffectType EffectType;
			public EnchantEffect.Parameter EffectParameter;
		}

		/// <summary>
		/// 魔法反射キュープレイヤー毎
		/// </summary>
		private class EffectQueue
		{
			/// <summary>
			/// Time.time of the last effect dequeued for this character; it starts at 0, so the
			/// first effect waits until Time.time exceeds 0.3.
			/// </summary>
			public float playedTime;
			/// <summary>魔法反射IDキュー</summary>
			public Queue<Parameter> effects = new Queue<Parameter>();
			/// <summary>敵マスターID</summary>
			public string enemyMasterId;
		}

		/// <summary>
		/// A per-frame signal; each played effect maps it to the time elapsed since that effect
		/// started.
		/// </summary>
		private System.IObservable<UniRx.Unit> updatable;

		/// <summary>魔法反射IDキュー Dictionary型のキーはプレイヤーID</summary>
		private Dictionary<string, EffectQueue> effectQueues = new Dictionary<string, EffectQueue>();

		public ReactionEffectQueue(IObservable<Unit> updatable)
		{
			this.updatable = updatable;
		}

		/// <summary>
		/// 再生
		/// </summary>
		public void Play(string characterId, EnchantReactionEffectType type, EnchantEffect.Parameter parameter, string enemyMasterId)
		{
			if (!this.effectQueues.ContainsKey(characterId))
			{
				// Queues are created on first use and stay in the dictionary once created.
				this.effectQueues.Add(characterId, new EffectQueue());
			}

			var effectQueue = this.effectQueues[characterId];
			effectQueue.effects.Enqueue(new Parameter() { EffectType = type, EffectParameter = parameter });
			// The enemy id is overwritten on every call, so each effect later dequeued from this
			// queue uses the most recent value, not the one given with it.
			effectQueue.enemyMasterId = enemyMasterId;
		}

		/// <summary>
		/// 更新します
		/// </summary>
		public void Update()
		{
			foreach (var effectQueue in this.effectQueues)
			{
				if (effectQueue.Value.effects.Count == 0)
				{
					continue;
				}

				var timeSpan = Time.time;
				// Example: a character whose effect played at 10.0 gets its next one on the first
				// Update with Time.time above 10.3; any further queued effects wait for later
				// calls.
				if (timeSpan - effectQueue.Value.playedTime > 0.3f)
				{
					var parameter = effectQueue.Value.effects.Dequeue();
					var maxDuration = parameter.EffectType == EnchantReactionEffectType.COUNTER ?
						System.TimeSpan.FromSeconds(2) : System.TimeSpan.FromSeconds(1.5f);
					// timeSpan is captured by the lambda, so each effect's clock counts from its
					// own start time.
					var effect = new EnchantEffect(parameter.EffectParameter, updatable.Select(x => System.TimeSpan.FromSeconds(Time.time - timeSpan)), effectQueue.Value.enemyMasterId);
					effect.Play(System.TimeSpan.MinValue);
					// Disposal runs on its own timer, independent of later Update calls or of
					// further effects starting.
					Observable.Timer(maxDuration).Subscribe(_ =>
					{
						effect.Dispose();
					});
					effectQueue.Value.playedTime = timeSpan;
				}
			}
		}

		/// <summary>
		/// 魔法反射のIDを取得します
		/// </summary>
		/// <param name="type">魔法反射の種類</param>
		/// <returns>ID</returns>
		public static string GetReactionEffectId(EnchantReactionEffectType type)
		{
			switch (type)
			{
				case EnchantReactionEffectType.COUNTER: return "fx_gg_reaction_counter_f";
				case EnchantReactionEffectType.INVALID: return "fx_gg_reaction_invalid_f";
				case EnchantReactionEffectType.REDUCE: return "fx_gg_reaction_reduce_f";
			}

			// Types other than the three listed give an empty id.
			return string.Empty;
		}

		/// <summary>
		/// 魔法反射IDから魔法反射の種類を取得します
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>魔法反射</returns>
		public static EnchantReactionEffectType? GetReactionEffectType(string id)
		{
			switch (id)
			{
				case "fx_gg_reaction_counter_f": return EnchantReactionEffectType.COUNTER;
				case "fx_gg_reaction_invalid_f": return EnchantReactionEffectType.INVALID;
				case "fx_gg_reaction_reduce_f": return EnchantReactionEffectType.REDUCE;
			}

			// An id that matches none of the three strings gives null rather than a default type.
			return null;
		}
	}
}
