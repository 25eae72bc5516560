/*
 * Limits how often the same reaction effect may replay: each id and type pair is held with the
 * seconds since it was last allowed, and is refused until that count reaches PlayableInterval.
 * Update must run every frame to age the entries and drop the expired ones; AddableReactionEffect
 * both checks and records in one step.
 */
namespace Galvezo.Scene.Action.Gokui
{
	using System.Collections.Generic;
	using System.Linq;
	using SolteRex.Action;

	class PlayableReactionEffect
	{
		/// <summary> エフェクトを再生する間隔 </summary>
		const float PlayableInterval = 3;

		/// <summary> 再生後のカウント </summary>
		Dictionary<EnchantReactionEffect, float> enchantReactionEffects = new Dictionary<EnchantReactionEffect, float>();

		/// <summary>
		/// 更新します
		/// </summary>
		public void Update()
		{
			// The keys are copied to a list first because writing through the indexer while
			// enumerating the dictionary's own key collection would invalidate that enumerator.
			var keys = enchantReactionEffects.Keys.ToList();
			foreach (var key in keys)
			{
				// Example: an entry added at 0 and aged by frames summing to 3.0 seconds fails the
				// filter below and is removed, so the same pair is accepted again.
				this.enchantReactionEffects[key] += UnityEngine.Time.deltaTime;
			}

			// 一定時間を過きるまで再生できない
			this.enchantReactionEffects = this.enchantReactionEffects
				.Where(x => x.Value < PlayableInterval)
				.ToDictionary(x => x.Key, x => x.Value);
		}

		/// <summary>
		/// 再生できるかどうか
		/// </summary>
		/// <param name="id">ID</param>
		/// <param name="type">種類</param>
		/// <returns>存在しない場合Trueを返す</returns>
		public bool AddableReactionEffect(string id, EnchantReactionEffectType type)
		{
			// A fresh key object is built per call; lookup still finds an existing entry because
			// the dictionary's default comparer uses the type's IEquatable equality and hash, not
			// reference identity.
			var data = new EnchantReactionEffect(id, type);
			if (!this.enchantReactionEffects.ContainsKey(data))
			{
				// A pair that is accepted is recorded with a count of 0, so calling this twice in
				// the same frame returns true and then false.
				this.enchantReactionEffects.Add(data, 0);
				return true;
			}

			return false;
		}

		/// <summary>
		/// 魔法反応エフェクト
		/// </summary>
		private class EnchantReactionEffect : System.IEquatable<EnchantReactionEffect>
		{
			private string id;
			private EnchantReactionEffectType type;

			public EnchantReactionEffect(string id, EnchantReactionEffectType type)
			{
				this.id = id;
				this.type = type;
			}

			override public int GetHashCode()
			{
				// The hash mixes the id string with the enum value, matching Equals, which also
				// compares both fields.
				return this.id.GetHashCode() ^ this.type.GetHashCode();
			}

			bool System.IEquatable<EnchantReactionEffect>.Equals(EnchantReactionEffect other)
			{
				if (other == null)
				{
					return false;
				}

				return (this.id == other.id) && (this.type == other.type);
			}
		}
	}
}
