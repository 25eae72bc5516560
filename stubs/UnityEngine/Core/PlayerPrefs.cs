// Stand-in for UnityEngine.PlayerPrefs: preferences kept in memory for the run.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> s_Strings = new Dictionary<string, string>();

		public static void SetString(string key, string value) { lock (s_Strings) s_Strings[key] = value; }

		public static string GetString(string key)
		{
			string value;
			lock (s_Strings) return s_Strings.TryGetValue(key, out value) ? value : "";
		}

		public static bool HasKey(string key) { lock (s_Strings) return s_Strings.ContainsKey(key); }

		public static void DeleteAll() { lock (s_Strings) s_Strings.Clear(); }

		/// <summary>
		/// Does nothing in this stub: the values live in memory only and are lost when the run
		/// ends, while Unity writes them to disk.
		/// </summary>
		public static void Save() { }
	}
}
