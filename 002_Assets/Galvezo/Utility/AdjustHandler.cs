/*
 * Wraps the Adjust SDK. One call starts it with an app token, a log level and a table of event
 * tokens. The tracking methods then send purchase events and other events by enum type. Each
 * public tracking method does nothing until setup has run with enabled set to true. The private
 * callbacks are registered with the SDK at start and only write what they receive to the Unity
 * log.
 */
using System.Collections.Generic;
using com.adjust.sdk;

namespace Galvezo.Utility
{
    public static class AdjustHandler
    {
        /// <summary>
        /// Set only by Initialized; each other public method checks it first.
        /// </summary>
        static bool initialized = false;
        
        /// <summary>
        /// Explicit values keep each member's number fixed even if members are reordered.
        /// </summary>
        public enum EventType
        {
            Purchase = 0,
            Tutorial = 1,
        }
        
        /// <summary>
        /// Replaced by the caller's dictionary on setup. The reference is kept rather than copied,
        /// so later changes the caller makes to it are seen here.
        /// </summary>
        static Dictionary<EventType, string> eventToken = new Dictionary<EventType, string>();

        public static void Initialized(bool enabled, string appToken,
            Dictionary<EventType, string> eventToken, AdjustLogLevel logLevel)
        {
            // A disabled setup starts no SDK and keeps the previous token table.
            if (!enabled)
            {
                initialized = false;
                return;
            }

            AdjustHandler.eventToken = eventToken;

            // The environment is always Production, whatever arguments are passed.
            var adjustConfig = new AdjustConfig(appToken, AdjustEnvironment.Production);
            adjustConfig.setLogLevel(logLevel);
            // Nothing is sent while the app is in the background. Deferred deep links are not
            // opened automatically, and the callback below only logs them.
            adjustConfig.setSendInBackground(false);
            adjustConfig.setLaunchDeferredDeeplink(false);
            adjustConfig.setEventSuccessDelegate(EventSuccessCallback, "Adjust");
            adjustConfig.setEventFailureDelegate(EventFailureCallback, "Adjust");
            adjustConfig.setSessionSuccessDelegate(SessionSuccessCallback, "Adjust");
            adjustConfig.setSessionFailureDelegate(SessionFailureCallback, "Adjust");
            adjustConfig.setDeferredDeeplinkDelegate(DeferredDeeplinkCallback, "Adjust");
            adjustConfig.setAttributionChangedDelegate(AttributionChangedCallback, "Adjust");

            // initialized becomes true only after Adjust.start returns.
            Adjust.start(adjustConfig);
            initialized = true;
        }

        public static void AddSessionCallbackParameter(string playerId)
        {
            if (!initialized)
            {
                return;
            }

            // Attached under the key app_user_id to session data the SDK sends.
            Adjust.addSessionCallbackParameter("app_user_id", playerId);
        }

        public static void TrackPurchaseEvent(double price, string orderId)
        {
            if (!initialized)
            {
                return;
            }

            // The indexer throws KeyNotFoundException when no Purchase token was supplied, whereas
            // TrackEvent returns quietly for a missing token.
            AdjustEvent purchaseEvent = new AdjustEvent(eventToken[EventType.Purchase]);
            // Revenue is always recorded in JPY, so price must be a yen amount; orderId is passed
            // as the transaction ID.
            purchaseEvent.setRevenue(price, "JPY");
            purchaseEvent.setTransactionId(orderId);
            Adjust.trackEvent(purchaseEvent);
        }

        public static void TrackEvent(EventType eventType)
        {
            if (!initialized)
            {
                return;
            }

            string eventTokenString;
            // A type with no token is skipped without error.
            if (!eventToken.TryGetValue(eventType, out eventTokenString))
            {
                return;
            }

            var adjustEvent = new AdjustEvent(eventTokenString);
            Adjust.trackEvent(adjustEvent);
        }
        
        private static void AttributionChangedCallback(AdjustAttribution attributionData)
        {
            // Only logs; each field is written when it is not null.
            UnityEngine.Debug.Log("Attribution changed!");

            if (attributionData.trackerName != null)
            {
                UnityEngine.Debug.Log("Tracker name: " + attributionData.trackerName);
            }

            if (attributionData.trackerToken != null)
            {
                UnityEngine.Debug.Log("Tracker token: " + attributionData.trackerToken);
            }

            if (attributionData.network != null)
            {
                UnityEngine.Debug.Log("Network: " + attributionData.network);
            }

            if (attributionData.campaign != null)
            {
                UnityEngine.Debug.Log("Campaign: " + attributionData.campaign);
            }

            if (attributionData.adgroup != null)
            {
                UnityEngine.Debug.Log("Adgroup: " + attributionData.adgroup);
            }

            if (attributionData.creative != null)
            {
                UnityEngine.Debug.Log("Creative: " + attributionData.creative);
            }

            if (attributionData.clickLabel != null)
            {
                UnityEngine.Debug.Log("Click label: " + attributionData.clickLabel);
            }

            if (attributionData.adid != null)
            {
                UnityEngine.Debug.Log("ADID: " + attributionData.adid);
            }
        }

        private static void EventSuccessCallback(AdjustEventSuccess eventSuccessData)
        {
            // Logging only, with the same per-field null checks as the attribution callback.
            UnityEngine.Debug.Log("Event tracked successfully!");

            if (eventSuccessData.Message != null)
            {
                UnityEngine.Debug.Log("Message: " + eventSuccessData.Message);
            }

            if (eventSuccessData.Timestamp != null)
            {
                UnityEngine.Debug.Log("Timestamp: " + eventSuccessData.Timestamp);
            }

            if (eventSuccessData.Adid != null)
            {
                UnityEngine.Debug.Log("Adid: " + eventSuccessData.Adid);
            }

            if (eventSuccessData.EventToken != null)
            {
                UnityEngine.Debug.Log("EventToken: " + eventSuccessData.EventToken);
            }

            if (eventSuccessData.JsonResponse != null)
            {
                // Presence is checked on JsonResponse, but the logged text comes from
                // GetJsonResponse.
                UnityEngine.Debug.Log("JsonResponse: " + eventSuccessData.GetJsonResponse());
            }
        }

        private static void EventFailureCallback(AdjustEventFailure eventFailureData)
        {
            UnityEngine.Debug.Log("Event tracking failed!");

            if (eventFailureData.Message != null)
            {
                UnityEngine.Debug.Log("Message: " + eventFailureData.Message);
            }

            if (eventFailureData.Timestamp != null)
            {
                UnityEngine.Debug.Log("Timestamp: " + eventFailureData.Timestamp);
            }

            if (eventFailureData.Adid != null)
            {
                UnityEngine.Debug.Log("Adid: " + eventFailureData.Adid);
            }

            if (eventFailureData.EventToken != null)
            {
                UnityEngine.Debug.Log("EventToken: " + eventFailureData.EventToken);
            }

            // WillRetry is logged unconditionally, since it is a bool with no null case.
            UnityEngine.Debug.Log("WillRetry: " + eventFailureData.WillRetry.ToString());

            if (eventFailureData.JsonResponse != null)
            {
                UnityEngine.Debug.Log("JsonResponse: " + eventFailureData.GetJsonResponse());
            }
        }

        private static void SessionSuccessCallback(AdjustSessionSuccess sessionSuccessData)
        {
            // Logging only; a session result carries no event token, so none is logged.
            UnityEngine.Debug.Log("Session tracked successfully!");

            if (sessionSuccessData.Message != null)
            {
                UnityEngine.Debug.Log("Message: " + sessionSuccessData.Message);
            }

            if (sessionSuccessData.Timestamp != null)
            {
                UnityEngine.Debug.Log("Timestamp: " + sessionSuccessData.Timestamp);
            }

            if (sessionSuccessData.Adid != null)
            {
                UnityEngine.Debug.Log("Adid: " + sessionSuccessData.Adid);
            }

            if (sessionSuccessData.JsonResponse != null)
            {
                UnityEngine.Debug.Log("JsonResponse: " + sessionSuccessData.GetJsonResponse());
            }
        }

        private static void SessionFailureCallback(AdjustSessionFailure sessionFailureData)
        {
            UnityEngine.Debug.Log("Session tracking failed!");

            if (sessionFailureData.Message != null)
            {
                UnityEngine.Debug.Log("Message: " + sessionFailureData.Message);
            }

            if (sessionFailureData.Timestamp != null)
            {
                UnityEngine.Debug.Log("Timestamp: " + sessionFailureData.Timestamp);
            }

            if (sessionFailureData.Adid != null)
            {
                UnityEngine.Debug.Log("Adid: " + sessionFailureData.Adid);
            }

            UnityEngine.Debug.Log("WillRetry: " + sessionFailureData.WillRetry.ToString());

            if (sessionFailureData.JsonResponse != null)
            {
                UnityEngine.Debug.Log("JsonResponse: " + sessionFailureData.GetJsonResponse());
            }
        }

        private static void DeferredDeeplinkCallback(string deeplinkURL)
        {
            // Reached because a deep link delegate is registered; since launching is disabled,
            // this log is all that happens.
            UnityEngine.Debug.Log("Deferred deeplink reported!");

            if (deeplinkURL != null)
            {
                UnityEngine.Debug.Log("Deeplink URL: " + deeplinkURL);
            }
            else
            {
                UnityEngine.Debug.Log("Deeplink URL is null!");
            }
        }
    }
}
