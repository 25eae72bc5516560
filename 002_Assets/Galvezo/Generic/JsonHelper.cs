/*
 * Wraps a top-level JSON array in an object, because JsonUtility needs an object root.
 */
using System;
using UnityEngine;

namespace Galvezo.Generic
{
	internal static class JsonHelper
	{
		public static T[] FromJson<T>(string json)
		{
			// The field name "forecasts" must match Wrapper's field for JsonUtility to fill it.
			json = "{\"forecasts\":" + json + "}";
			return JsonUtility.FromJson<Wrapper<T>>(json).forecasts;
		}

		[Serializable]
		private struct Wrapper<T>
		{
			public T[] forecasts;
		}
	}
}
