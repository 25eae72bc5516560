// Stand-in for LitJson.JsonMapper: the only game file that imports LitJson (SettingLoader) calls none of it, so only the mapper's two entry points are here, through Newtonsoft.Json.
using Newtonsoft.Json;

namespace LitJson
{
	public class JsonMapper
	{
		public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj); }

		public static T ToObject<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
	}
}
