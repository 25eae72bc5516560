/*
 * Parses a JSON array of gokui entries into a dictionary keyed by GokuiId. Each entry's threshold
 * and mastery pairs become a SortedDictionary keyed by GokuiPoint, so requirements come out in
 * point order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Generic;
using SolteRex;

namespace Galvezo.Generic.Gokui
{
	internal class Deserializer : IDeserializer<Dictionary<GokuiId, GokuiSetting>>
	{
		public Dictionary<GokuiId, GokuiSetting> Deserialize(string text)
		{
			var array = JsonHelper.FromJson<Gokui>(text);
			var dictionary = new Dictionary<GokuiId, GokuiSetting>();
			for (var i = 0; i < array.Length; i++)
			{
				var id = new GokuiId(array[i].pointId);
				// Dictionary.Add throws if two entries map to an equal GokuiId.
				dictionary.Add(id, new GokuiSetting
				{
					Id = id,
					Pickup = array[i].pickup,
					PointRequirements = new SortedDictionary<GokuiPoint, MasteryId>(array[i].values.ToDictionary(x => new GokuiPoint(x.threshold), x => new MasteryId(x.masteryId)))
				});
			}
			return dictionary;
		}

		[Serializable]
		private struct Gokui
		{
			public string pointId;
			public bool pickup;
			public Values[] values;
		}

		[Serializable]
		private struct Values
		{
			public int threshold;
			public string masteryId;
		}
	}
}
