/*
 * Sends one authenticated JSON HTTP request to the Link server and turns the reply into a parsed
 * dictionary or a LinkAPIResult error. Get and Post add device fields to the parameters, encode
 * them as a query string or a JSON body, and start a coroutine on LinkSystemObject.Instance; the
 * callbacks run once that coroutine finishes. Network failures with no body, unparseable JSON and
 * status codes above 399 go to onError; everything else goes to onComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using MiniJSON;

namespace QuateMex.Impl
{
    public class LinkWebAPIRequest
    {
        public delegate void CompleteCallback(long responseCode, Dictionary<string, object> param);

        public delegate void ErrorCallback(LinkAPIResult apiResult);

        public static bool LogEnabled = false;

        private enum HttpMethod
        {
            Get,
            Post
        };

        /// <summary>
        /// Static and shared by every request; it is sent as idfv only when device tracking is
        /// enabled, and must be assigned by other code before such requests are sent.
        /// </summary>
        public static string Idfv;

        private LinkConfig config;
        private string url;

        public LinkWebAPIRequest(LinkConfig config, string endpoint)
        {
            this.config = config;
            // The endpoint is appended as is, so it has to begin with a slash, as those passed by
            // the API classes do.
            this.url = config.LinkBaseUrl + endpoint;
        }

        public void Get(CompleteCallback onComplete, ErrorCallback onError)
        {
            // A fresh dictionary is needed because Send adds the device fields to it.
            Send(HttpMethod.Get, new Dictionary<string, object>(), onComplete, onError);
        }

        public void Get(Dictionary<string, object> param, CompleteCallback onComplete, ErrorCallback onError)
        {
            Send(HttpMethod.Get, param, onComplete, onError);
        }

        public void Post(CompleteCallback onComplete, ErrorCallback onError)
        {
            Send(HttpMethod.Post, new Dictionary<string, object>(), onComplete, onError);
        }

        public void Post(Dictionary<string, object> param, CompleteCallback onComplete, ErrorCallback onError)
        {
            Send(HttpMethod.Post, param, onComplete, onError);
        }

        private void Send(HttpMethod method, Dictionary<string, object> param, CompleteCallback onComplete, ErrorCallback onError)
        {
            // Send adds keys to the caller's dictionary, so reusing one dictionary for a second
            // request throws on the duplicate os_name key.
            param.Add("os_name", config.OSName);
            param.Add("os_version", SystemInfo.operatingSystem);
            param.Add("device", SystemInfo.deviceModel);
            if (config.EnableDeviceTracking)
            {
                param.Add("idfv", Idfv);
            }

            IEnumerator coroutine = null;
            switch (method)
            {
                case HttpMethod.Get:
                    coroutine = GetRaw(ToQueryString(param), onComplete, onError);
                    break;
                case HttpMethod.Post:
                    coroutine = PostRaw(Json.Serialize(param), onComplete, onError);
                    break;
                default:
                    throw new ArgumentException("Unknown HTTP method");
            }

            // The coroutine first yields at SendWebRequest, so Send returns before either callback
            // fires.
            LinkSystemObject.Instance.StartCoroutine(coroutine);
        }

        private string ToQueryString(Dictionary<string, object> param)
        {
            string queryString = string.Empty;
            foreach (var pair in param)
            {
                if (queryString.Length > 0)
                {
                    queryString += "&";
                }
                // Keys and values are percent-escaped after ToString, e.g. {"a b": 7} becomes a b
                // escaped to a%20b, giving a%20b=7.
                queryString += Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value.ToString());
            }
            return queryString;
        }

        private IEnumerator GetRaw(string queryString, CompleteCallback onComplete, ErrorCallback onError)
        {
            string fullUrl = url;
            // Because Send always adds os_name, the query string is never empty in practice.
            if (queryString.Length > 0)
            {
                fullUrl = fullUrl + "?" + queryString;
            }

            var request = new UnityWebRequest(fullUrl, "GET");
            request.downloadHandler = new DownloadHandlerBuffer();
            var authorization = "Bearer " + config.LinkAccessToken;
            var contentType = "application/json";
            request.SetRequestHeader("Authorization", authorization);
            request.SetRequestHeader("Content-Type", contentType);
            yield return request.SendWebRequest();
            long code = request.responseCode;
            Log($"api {url} : {code}\nUnityWebRequest error: {request.error}");
            string response = request.downloadHandler.text;
            Log($"response length: {(response == null ? 0 : response.Length)}");

            // A network error counts as NETWORK only when no body arrived; if a body came back, it
            // is parsed like any other response.
            if (request.isNetworkError && string.IsNullOrEmpty(response))
            {
                onError(new LinkAPIResult(LinkAPIErrorCode.NETWORK, "UnityWebRequest error: " + request.error, null));
            }
            else
            {
                HandleResponse(code, response, onComplete, onError);
            }
        }

        private IEnumerator PostRaw(string body, CompleteCallback onComplete, ErrorCallback onError)
        {
            var request = new UnityWebRequest(url, "POST");
            request.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(body));
            request.downloadHandler = new DownloadHandlerBuffer();
            var authorization = "Bearer " + config.LinkAccessToken;
            var contentType = "application/json";
            request.SetRequestHeader("Authorization", authorization);
            request.SetRequestHeader("Content-Type", contentType);
            yield return request.SendWebRequest();
            long code = request.responseCode;
            Log($"api {url} : {code}\nUnityWebRequest error: {request.error}");
            string response = request.downloadHandler.text;
            Log($"response length: {(response == null ? 0 : response.Length)}");

            if (request.isNetworkError && string.IsNullOrEmpty(response))
            {
                onError(new LinkAPIResult(LinkAPIErrorCode.NETWORK, "UnityWebRequest error: " + request.error, null));
            }
            else
            {
                HandleResponse(code, response, onComplete, onError);
            }
        }

        private void HandleResponse(long responseCode, string responseBody, CompleteCallback onComplete, ErrorCallback onError)
        {
            Dictionary<string, object> responseObject;
            try
            {
                // An OverflowException while parsing is treated like a null result and reported as
                // Invalid JSON.
                responseObject = (Dictionary<string, object>)Json.Deserialize(responseBody);
            }
            catch (OverflowException)
            {
                responseObject = null;
            }
            if (responseObject == null)
            {
                // Invalid JSON is reported as INTERNAL_SERVER_ERROR whatever the HTTP status was.
                onError(new LinkAPIResult(LinkAPIErrorCode.INTERNAL_SERVER_ERROR, "Invalid JSON", null));
                return;
            }

            // Codes of 400 and up are errors, e.g. 404 with {"error":"x"} builds a result from x;
            // 3xx codes reach onComplete.
            if (responseCode > 399)
            {
                // A missing error field falls back to "?" so the result always has a code string.
                string error = responseObject.GetStringOrDefault("error", "?");
                string errorDescription = responseObject.GetStringOrDefault("error_description");
                PurchaseRestriction restriction = null;
                Dictionary<string, object> restrictionsByHost;
                // The restrictions object is optional; without it the error result carries a null
                // restriction.
                if (responseObject.TryGetDictionary("restrictions", out restrictionsByHost))
                {
                    restriction = new PurchaseRestriction(restrictionsByHost);
                }
                LinkAPIResult error_response = LinkAPIResult.Build(error, errorDescription, restriction);
                Log($"error: {error_response}");
                onError(error_response);
            }
            else
            {
                onComplete(responseCode, responseObject);
            }
        }

        private void Log(string message)
        {
            // Messages are written only while LinkSystem.LogAPIEnabled is on.
            if (LinkSystem.LogAPIEnabled)
            {
                LinkSystem.Log(message);
            }
        }
    }
}
