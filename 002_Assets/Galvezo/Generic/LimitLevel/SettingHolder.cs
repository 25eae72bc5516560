/*
 * Loads the limit-break map through LimitBreakStageDeserializer and answers stage questions from
 * the cached keys and values.
 */
using System.Linq;
using SolteRex;
using UnityEngine;

namespace Galvezo.Generic.LimitLevel
{
	public class SettingHolder : AbstractKeyValueSettingHolder<int, int>
	{
		public SettingHolder(string key)
			: base(key, new LimitBreakStageDeserializer())
		{
		}

		public int MaxLevel
		{
			get
			{
				// Returns the largest limit-break level, meaning a key, not a max-level value. Max
				// throws on an empty cache.
				return Cache.Max(x => x.Key);
			}
		}

		public bool IsLimitBreak(int limitBreakLevel)
		{
			return Cache.ContainsKey(limitBreakLevel);
		}

		public int GetLimitLevel(int limitBreakLevel)
		{
			if (!Cache.ContainsKey(limitBreakLevel))
			{
				Debug.LogErrorFormat("{0} -> 設定されていない限界突破レベルです。", limitBreakLevel);
				// An unset limit-break level logs an error and falls back to 40 instead of
				// throwing.
				return 40;
			}
			return Cache[limitBreakLevel];
		}
	}
}
