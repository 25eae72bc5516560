/*
 * Parses limit-break stages from a JSON array into a map from limit-break level to maximum
 * character level.
 */
using System;
using System.Collections.Generic;
using Galvezo.Generic;

namespace Galvezo.Generic.LimitLevel
{
	internal class LimitBreakStageDeserializer : IDeserializer<Dictionary<int, int>>
	{
		public Dictionary<int, int> Deserialize(string text)
		{
			var array = JsonHelper.FromJson<Stage>(text);
			var dictionary = new Dictionary<int, int>(array.Length);
			for (var i = 0; i < array.Length; i++)
			{
				// The indexer overwrites rather than throws, so a repeated limitBreakingLevel
				// keeps the last maxLevel.
				dictionary[array[i].limitBreakingLevel] = array[i].maxLevel;
			}
			return dictionary;
		}

		[Serializable]
		private struct Stage
		{
			public int limitBreakingLevel;
			public int maxLevel;
		}
	}
}
