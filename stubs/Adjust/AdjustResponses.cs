// Stand-in for com.adjust.sdk.AdjustAttribution, AdjustEventSuccess, AdjustEventFailure, AdjustSessionSuccess and AdjustSessionFailure (Adjust analytics SDK): the data its callbacks report; GetJsonResponse writes JsonResponse as JSON.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace com.adjust.sdk
{
	public class AdjustAttribution
	{
		public string adid { get; set; }
		public string network { get; set; }
		public string adgroup { get; set; }
		public string campaign { get; set; }
		public string creative { get; set; }
		public string clickLabel { get; set; }
		public string trackerName { get; set; }
		public string trackerToken { get; set; }
	}

	public class AdjustEventSuccess
	{
		public string Adid { get; set; }
		public string Message { get; set; }
		public string Timestamp { get; set; }
		public string EventToken { get; set; }
		public Dictionary<string, object> JsonResponse { get; set; }

		public string GetJsonResponse()
		{
			return JsonConvert.SerializeObject(JsonResponse);
		}
	}

	public class AdjustEventFailure
	{
		public string Adid { get; set; }
		public string Message { get; set; }
		public string Timestamp { get; set; }
		public string EventToken { get; set; }
		public bool WillRetry { get; set; }
		public Dictionary<string, object> JsonResponse { get; set; }

		public string GetJsonResponse()
		{
			return JsonConvert.SerializeObject(JsonResponse);
		}
	}

	public class AdjustSessionSuccess
	{
		public string Adid { get; set; }
		public string Message { get; set; }
		public string Timestamp { get; set; }
		public Dictionary<string, object> JsonResponse { get; set; }

		public string GetJsonResponse()
		{
			return JsonConvert.SerializeObject(JsonResponse);
		}
	}

	public class AdjustSessionFailure
	{
		public string Adid { get; set; }
		public string Message { get; set; }
		public string Timestamp { get; set; }
		public bool WillRetry { get; set; }
		public Dictionary<string, object> JsonResponse { get; set; }

		public string GetJsonResponse()
		{
			return JsonConvert.SerializeObject(JsonResponse);
		}
	}
}
