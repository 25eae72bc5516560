/*
 * Implements the purchase Web API: settings status, age checks, age input, birth date lookup,
 * order issuing and order completion, each sent as one LinkWebAPIRequest. Success handlers read
 * fields from the JSON response and report LinkAPIResult.Success; error handlers forward the
 * failure with false, -1 or null in place of the values. The public PurchaseOrder unpacks a
 * Delivery into a private overload, which adds optional fields only when set and turns the
 * response into a DeliverResult.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace QuateMex.Impl
{
    public class LinkPurchaseWebAPI : LinkPurchaseAPI
    {
        private LinkConfig config;

        public LinkPurchaseWebAPI(LinkConfig config)
        {
            this.config = config;
        }

        /// <summary>
        /// Sent without a session token; on error enabled is reported as false, the same value a
        /// disabled setting gives, so the result code must be checked.
        /// </summary>
        public override void CheckSettingAvailable(CheckSettingAvailableCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                bool enabled = response.GetBoolOrDefault("enabled");
                callback(LinkAPIResult.Success(), enabled);
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                callback(error, false);
            };

            new LinkWebAPIRequest(config, "/purchase/status")
                .Get(onComplete, onError);
        }

        /// <summary>
        /// On error child is false, so a caller has to check the result code before relying on the
        /// flag.
        /// </summary>
        public override void CheckAgeAvailable(string linkSessionToken, CheckAgeAvailableCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                bool child = response.GetBoolOrDefault("child");
                callback(LinkAPIResult.Success(), child);
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                callback(error, false);
            };

            var param = new Dictionary<string, object>
            {
                {"link_session_token", linkSessionToken}
            };

            new LinkWebAPIRequest(config, "/purchase/ages/child")
                .Get(param, onComplete, onError);
        }

        /// <summary>
        /// Year and month go into the JSON body as numbers; the response's child flag is returned.
        /// </summary>
        public override void InputAge(string linkSessionToken, int year, int month, InputAgeCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                bool child = response.GetBoolOrDefault("child");
                callback(LinkAPIResult.Success(), child);
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                callback(error, false);
            };

            var param = new Dictionary<string, object>
            {
                {"link_session_token", linkSessionToken},
                {"year", year},
                {"month", month}
            };

            new LinkWebAPIRequest(config, "/purchase/ages")
                .Post(param, onComplete, onError);
        }

        public override void RequestBirthDate(string linkSessionToken, RequestBirthDateCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                string birthDate = response.GetStringOrDefault("birth_date");
                // The first two hyphen-separated parts are parsed as year and month; a value with
                // fewer parts or a non-numeric part throws inside this handler.
                string[] items = birthDate.Split('-');
                int year = int.Parse(items[0]);
                int month = int.Parse(items[1]);
                callback(LinkAPIResult.Success(), year, month);
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                // -1 stands for an unknown year and month when the request fails.
                callback(error, -1, -1);
            };

            var param = new Dictionary<string, object>
            {
                {"link_session_token", linkSessionToken}
            };

            new LinkWebAPIRequest(config, "/purchase/ages/birth_date")
                .Get(param, onComplete, onError);
        }

        /// <summary>
        /// Posts the game info, product, world and store type and returns the link_order_id, the
        /// value a Delivery later carries as LinkOrderId.
        /// </summary>
        public override void IssuePurchaseOrder(string linkSessionToken, string gameInfo, string productId, string worldName, string storeType, IssuePurchaseCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                string linkOrderId = response.GetStringOrDefault("link_order_id");
                callback(LinkAPIResult.Success(), linkOrderId);
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                callback(error, null);
            };

            var param = new Dictionary<string, object>
            {
                {"link_session_token", linkSessionToken},
                {"game_info", gameInfo},
                {"product_id", productId},
                {"world_name", worldName},
                {"store_type", storeType}
            };

            new LinkWebAPIRequest(config, "/purchase/orders/identifier")
                .Post(param, onComplete, onError);
        }

        private void PurchaseOrder(string linkSessionToken, string linkOrderId, string storeType, string receipt, string storeTransactionId, string signature, string linkOrderIdStoredType, PurchaseOrderCallback callback)
        {
            LinkWebAPIRequest.CompleteCallback onComplete = (responseCode, response) =>
            {
                string result = response.GetStringOrDefault("result");
                string gameInfo = response.GetStringOrDefault("game_info");
                string worldName = response.GetStringOrDefault("world_name");
                // PurchasedPoint and Balance are built from nested objects before the result is
                // checked, so they are built even for a response that turns out unusable.
                PurchasedPoint purchased = new PurchasedPoint(response.GetDictionaryOrDefault("purchased"));
                Balance balance = new Balance(response.GetDictionaryOrDefault("balance"));
                try
                {
                    // An ArgumentException from DeliverResult.Build is reported as an error result
                    // named after the raw result string, with a null DeliverResult, so the caller
                    // still gets one callback.
                    var deliverResult = DeliverResult.Build(result, gameInfo, worldName, purchased, balance);
                    callback(LinkAPIResult.Success(), deliverResult);
                }
                catch (ArgumentException)
                {
                    callback(LinkAPIResult.Build(result, "Unknown successful response", null), null);
                }
            };
            LinkWebAPIRequest.ErrorCallback onError = (error) =>
            {
                callback(error, null);
            };

            var param = new Dictionary<string, object>
            {
                {"link_session_token", linkSessionToken},
                {"link_order_id", linkOrderId},
                {"store_type", storeType},
                {"receipt", receipt}
            };
            // Optional fields are added only when set, so none of them is sent with a null value.
            if (storeTransactionId != null)
            {
                param.Add("store_transaction_id", storeTransactionId);
            }
            if (signature != null)
            {
                param.Add("signature", signature);
            }
            if (linkOrderIdStoredType != null)
            {
                param.Add("link_order_id_stored_type", linkOrderIdStoredType);
            }

            new LinkWebAPIRequest(config, "/purchase/orders")
                .Post(param, onComplete, onError);
        }

        /// <summary>
        /// Public entry point: passes every Delivery field, including the optional ones, into the
        /// private overload.
        /// </summary>
        public override void PurchaseOrder(string linkSessionToken, Delivery delivery, PurchaseOrderCallback callback)
        {
            PurchaseOrder(linkSessionToken, delivery.LinkOrderId, delivery.StoreType, delivery.Receipt, delivery.StoreTransactionId, delivery.Signature, delivery.LinkOrderIdStoredType, callback);
        }
    }
}
