/*
 * Exposes the purchase operations as a static facade over the purchase wrapper held by
 * `LinkWrapper.Instance`. Every public method throws `ArgumentException` on a null callback before
 * delegating. Other arguments, such as `productIds`, are passed through unchecked. `ForceConsume`
 * additionally refuses to run unless `LinkSystem.DebugEnabled` is set.
 */
using System;
using System.Collections.Generic;
using QuateMex.Impl;

namespace QuateMex
{
    public static class LinkPurchase
    {
        /// <summary>
        /// The array holds the product ids whose consume succeeded; it is empty on conflict.
        /// </summary>
        public delegate void ForceConsumeCallback(LinkPurchaseResult result, string[] productId);
        public delegate void PurchaseInitializeCallback(LinkResult result);
        public delegate void CheckSettingAvailableCallback(LinkPurchaseSettingAvailableResult result);
        public delegate void InputAgeUICallback(LinkUIResult result, int year, int month);
        public delegate void InputAgeWithUICallback(LinkUIResult result, bool isChild);
        public delegate void InputAgeCallback(LinkResult result, bool isChild);
        public delegate void RequestBirthDateCallback(LinkResult result, int year, int month);
        public delegate void CheckAgeAvailableCallback(LinkPurchaseAgeAvailableResult result, bool isChild);
        public delegate void FetchProductsCallback(LinkResult result, List<ProductInfo> products);
        /// <summary>
        /// On failure, `BuyProcess` passes a null product id, zero points and false. `restrictions`
        /// is non-null only for a purchase-limit failure. `isAlreadyDelivered` is true only when
        /// the server answered `Ok`.
        /// </summary>
        public delegate void BuyProductCallback(
            LinkPurchaseResult result, string productId,
            string gameInfo, string worldName,
            int purchasedPoints, Balance balance,
            bool isAlreadyDelivered,
            PurchaseRestriction restrictions
        );
        /// <summary>
        /// `restoreDetails` maps each product id to its last result. The two arrays can repeat an
        /// id when several deliveries share a product.
        /// </summary>
        public delegate void RestoreProductsCallback(
            LinkPurchaseResult result,
            string[] restoreSucceededPurchases, string[] restoreFailedPurchase,
            Dictionary<string, LinkPurchaseResult> restoreDetails
        );

        private static LinkPurchaseWrapper Impl
        {
            // Looked up on every call, so the current singleton's wrapper is always used.
            get { return LinkWrapper.Instance.Purchase; }
        }

        public static void PurchaseInitialize(PurchaseInitializeCallback callback)
        {
            if (callback == null)
            {
                throw new System.ArgumentException("Callback must not be null.");
            }

            Impl.Initialize(callback);
        }

        public static void CheckSettingAvailable(CheckSettingAvailableCallback callback)
        {
            if (callback == null)
            {
                throw new System.ArgumentException("Callback must not be null.");
            }

            Impl.CheckSettingAvailable(callback);
        }

        public static void CheckAgeAvailable(CheckAgeAvailableCallback callback)
        {
            if (callback == null)
            {
                throw new System.ArgumentException("Callback must not be null.");
            }

            Impl.CheckAgeAvailable(callback);
        }

        [Obsolete("CheckAgeAvailableWithUI and legacy UI supports will be removed in LINK v9.")]
        public static void CheckAgeAvailableWithUI(InputAgeWithUICallback callback)
        {
            if (callback == null)
            {
                throw new System.ArgumentException("Callback must not be null.");
            }
            Impl.CheckAgeAvailableWithUI(callback);
        }

        [Obsolete("InputAgeWithUI and legacy UI supports will be removed in LINK v9.")]
        public static void InputAgeWithUI(InputAgeWithUICallback onResult)
        {
            if (onResult == null)
            {
                throw new System.ArgumentException("Callback must not be null.");
            }

            Impl.InputAgeWithUI(onResult);
        }

        [Obsolete("InputAgeUI and legacy UI supports will be removed in LINK v9.")]
        public static void InputAgeUI(InputAgeUICallback onResult)
        {
            if (onResult == null)
            {
                throw new System.ArgumentException("Callback must not be null.");
            }

            Impl.InputAgeUI(onResult);
        }

        public static void InputAge(int year, int month, InputAgeCallback onResult)
        {
            if (onResult == null)
            {
                throw new System.ArgumentException("Callback must not be null.");
            }

            Impl.InputAge(year, month, onResult);
        }

        public static void RequestBirthDate(RequestBirthDateCallback callback)
        {
            if (callback == null)
            {
                throw new System.ArgumentException("Callback must not be null.");
            }

            Impl.RequestBirthDate(callback);
        }

        public static void FetchProducts(IEnumerable<string> productIds, FetchProductsCallback callback)
        {
            if (callback == null)
            {
                throw new System.ArgumentException("Callback must not be null.");
            }

            Impl.FetchProducts(productIds, callback);
        }

        public static void BuyProduct(
            string productId, string gameInfo, string worldName, BuyProductCallback callback
        )
        {
            if (callback == null)
            {
                throw new System.ArgumentException("Callback must not be null.");
            }

            Impl.BuyProduct(productId, gameInfo, worldName, callback);
        }

        public static void RestoreProducts(RestoreProductsCallback callback)
        {
            if (callback == null)
            {
                throw new System.ArgumentException("Callback must not be null.");
            }

            Impl.RestoreProducts(callback);
        }

        public static void ForceConsume(ForceConsumeCallback callback)
        {
            if (callback == null)
            {
                throw new System.ArgumentException("Callback must not be null.");
            }

            // The debug check comes after the null check, so a null callback throws
            // `ArgumentException` even in production.
            if (!LinkSystem.DebugEnabled)
            {
                throw new InvalidOperationException("ForceConsume must not be called in production.");
            }

            Impl.ForceConsume(callback);
        }
    }
}
