/*
 * Loads gokui settings under the given key through Deserializer into the base class's Cache and
 * serves lookups by GokuiId.
 */
using System.Collections.Generic;
using SolteRex;
using UnityEngine;

namespace Galvezo.Generic.Gokui
{
	public class SettingHolder : AbstractKeyValueSettingHolder<GokuiId, GokuiSetting>
	{
		public SettingHolder(string key)
			: base(key, new Deserializer())
		{
		}

		public GokuiSetting GetOrDefault(GokuiId gokuiId)
		{
			// An unknown ID yields null. The error is logged only when the ID's Value is
			// non-empty, so an empty ID misses silently.
			if (!Cache.ContainsKey(gokuiId))
			{
				if (!string.IsNullOrEmpty(gokuiId.Value))
				{
					Debug.LogErrorFormat("{0} -> 存在しないGokuiIdです。", gokuiId);
				}
				return null;
			}
			return Cache[gokuiId];
		}

		public IEnumerable<GokuiSetting> GetAllSettings()
		{
			// Returns the cache's live value collection, not a copy.
			return Cache.Values;
		}
	}
}

namespace Galvezo
{
	public class GokuiSetting
	{
		public GokuiId Id;
		public bool Pickup;
		public SortedDictionary<GokuiPoint, MasteryId> PointRequirements;
	}
}
