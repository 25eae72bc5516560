/*
 * Android purchase bridge, plus the Java proxy classes it hands to the Java purchase bridge. Each
 * store operation calls one method on a lazily created Java object, passing the current activity
 * and a proxy that wraps the C# callback. When Java answers, the proxy converts the arguments and
 * defers the C# callback through LinkWrapper.Instance.PostAction. Initialize may be called only
 * once per process: a static field makes any later call throw. Initialize also installs a listener
 * that raises the base class's OnResumeDelivery event.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuateMex.Impl
{
    /// <summary>
    /// Androidプラットフォーム用のLINK Purchaseブリッジ
    /// </summary>
    class LinkPurchaseAndroidBridge : LinkPurchaseBridge
    {
        /* 以下のコードは、Java側ではメインスレッド以外から呼ばれうるという前提で実装します。 */
        private static LinkPurchaseAndroidBridge instance = null;
        /// <summary>
        /// Created on first access of the LinkPurchaseBridge property and reused afterwards.
        /// </summary>
        private AndroidJavaObject linkPurchaseBridge = null;
        /// <summary>
        /// Set by Initialize and kept from then on.
        /// </summary>
        private JavaPurchaseTransactionListener transactionListener = null;

        public LinkPurchaseAndroidBridge() {}
        /// <summary> Java では com.solleren.link.purchase.service.QuateMexPurchaseBridge オブジェクト </summary>
        public AndroidJavaObject LinkPurchaseBridge
        {
            get
            {
                // First access creates the Java object through the static createInstance and
                // registers it with the current activity via addPurchaseBridge. Later accesses
                // return the cached object. Inside this class the name LinkPurchaseBridge resolves
                // to this property, not to the base class, so LinkPurchaseBridge.Call acts on the
                // Java object.
                if (this.linkPurchaseBridge == null)
                {
                    this.linkPurchaseBridge = new AndroidJavaClass("com.solleren.link.purchase.service.QuateMexPurchaseBridge")
                        .CallStatic<AndroidJavaObject>("createInstance");
                    var activity = AndroidJavaUtil.CurrentActivity();
                    activity.Call("addPurchaseBridge", this.linkPurchaseBridge);
                }
                return this.linkPurchaseBridge;
            }
        }

        public override void Initialize(LinkConfig linkConfig, StoreCallback callback)
        {
            // The static guard makes a second Initialize on any instance throw LinkException. This
            // throw sits outside the try below, so it is not wrapped.
            if (instance != null)
            {
                throw new LinkException("LINK Purchase for Android is already initialized.");
            }
            instance = this;
            try
            {
                // If this object already holds a listener, success is reported at once without
                // calling Java again.
                if (this.transactionListener != null)
                {
                    // 多重初期化するメリットもないので、既に初期化済みなら何もせずにすぐリターンしてやります。
                    callback.Invoke(LinkBridgeResult.Success());
                    return;
                }
                // Hands Java the protected onResumeDelivery method, so resumed deliveries raise
                // OnResumeDelivery on this bridge.
                this.transactionListener = new JavaPurchaseTransactionListener(this.onResumeDelivery);
                // Passes the activity, the configured Base64 public key, the transaction listener
                // and a proxy that reports the outcome to callback.
                LinkPurchaseBridge.Call("initialize",
                        AndroidJavaUtil.CurrentActivity(), linkConfig.Base64PublicKey, this.transactionListener, new JavaStoreCallback(callback));
            }
            catch (System.Exception e)
            {
                // Any exception from the Java calls above, or from the early callback, is rethrown
                // wrapped in LinkInternalException.
                throw new LinkInternalException(e);
            }
        }

        public override void InputAgeUI(LinkPurchase.InputAgeUICallback callback)
        {
            try
            {
                // The year and month the user enters come back through JavaInputAgeUICallback.
                LinkPurchaseBridge.Call("inputAge",
                    AndroidJavaUtil.CurrentActivity(), new JavaInputAgeUICallback(callback));
            }
            catch (System.Exception e)
            {
                throw new LinkInternalException(e);
            }
        }

        public override void FetchProducts(IEnumerable<string> productIds, LinkPurchase.FetchProductsCallback callback)
        {
            try
            {
                // Copies the ids into a Java list in enumeration order, so an empty sequence sends
                // an empty list. A null sequence throws inside the try and is wrapped.
                JavaList javaProductIds = new JavaList();
                foreach (string productId in productIds)
                {
                    javaProductIds.Add(productId);
                }
                LinkPurchaseBridge.Call("fetchStoreProducts",
                    AndroidJavaUtil.CurrentActivity(), javaProductIds.JavaObject, new JavaFetchProductsCallback(callback));
            }
            catch (System.Exception e)
            {
                throw new LinkInternalException(e);
            }
        }

        public override string GetStoreType()
        {
            // A fixed store type string; the dummy bridge returns a different one.
            return "google_play";
        }

        public override void CheckStoreAvailable(StoreCallback callback)
        {
            // These four store calls have no try block, so exceptions from the Java call reach the
            // caller unwrapped.
            LinkPurchaseBridge.Call("checkStoreAvailable",
                    AndroidJavaUtil.CurrentActivity(), new JavaStoreCallback(callback));
        }

        public override void StorePurchase(string linkOrderId, string productId, StoreCallback callback)
        {
            LinkPurchaseBridge.Call("storePurchase",
                    AndroidJavaUtil.CurrentActivity(), linkOrderId, productId, new JavaStoreCallback(callback));
        }

        public override void StoreRestore(StoreCallback callback)
        {
            LinkPurchaseBridge.Call("storeRestore",
                    AndroidJavaUtil.CurrentActivity(), new JavaStoreCallback(callback));
        }

        public override void StoreConsume(Delivery delivery, StoreCallback callback)
        {
            // The Delivery is converted to its Java form through JavaDelivery before the call.
            LinkPurchaseBridge.Call("storeConsume",
                    AndroidJavaUtil.CurrentActivity(), new JavaDelivery(delivery).JavaObject, new JavaStoreCallback(callback));
        }
    }

    /// <summary>
    /// Java proxy that turns resumed deliveries into calls of the listener given by the bridge.
    /// </summary>
    class JavaPurchaseTransactionListener : AndroidJavaProxy
    {
        private LinkPurchaseBridge.OnResumeDeliveryListener onResumeDelivery;
        public JavaPurchaseTransactionListener(LinkPurchaseBridge.OnResumeDeliveryListener onResumeDelivery) : base("com.solleren.link.purchase.service.QuateMexPurchaseBridge$PurchaseTransactionListener")
        {
            this.onResumeDelivery = onResumeDelivery;
        }

        /// <summary>
        /// Only onResumeDelivery is handled, and other method names are ignored. The Java delivery
        /// is converted with ToMono inside the posted action, not on the calling thread. Null is
        /// returned to Java for every call.
        /// </summary>
        public override AndroidJavaObject Invoke(string methodName, object[] javaArgs)
        {
            switch (methodName)
            {
                case "onResumeDelivery":
                    LinkWrapper.Instance.PostAction(() => {
                        this.onResumeDelivery(new JavaDelivery((AndroidJavaObject)javaArgs[0]).ToMono()); // (Delivery delivery)
                    });
                    break;
            }
            return null;
        }
    }

    /// <summary>
    /// Proxy for one store call. onSuccess becomes a success result, and onFailure a result built
    /// from the kind and detail strings Java passes. Each is delivered through PostAction.
    /// </summary>
    class JavaStoreCallback : AndroidJavaProxy
    {
        private LinkPurchaseBridge.StoreCallback callback;
        public JavaStoreCallback(LinkPurchaseBridge.StoreCallback callback) : base("com.solleren.link.purchase.service.QuateMexPurchaseBridge$StoreCallback")
        {
            this.callback = callback;
        }

        public override AndroidJavaObject Invoke(string methodName, object[] javaArgs)
        {
            switch (methodName)
            {
                case "onSuccess":
                    LinkWrapper.Instance.PostAction(() => {
                        this.onSuccess();
                    });
                    break;
                case "onFailure":
                    LinkWrapper.Instance.PostAction(() => {
                        this.onFailure(AndroidJavaUtil.BuildLinkBridgeResult(javaArgs[0], javaArgs[1])); // (String kind, String detail)
                    });
                    break;
            }
            return null;
        }

        private void onSuccess()
        {
            this.callback(LinkBridgeResult.Success());
        }

        private void onFailure(LinkBridgeResult result)
        {
            this.callback(result);
        }
    }

    /// <summary>
    /// Proxy for the age input UI. Unlike the other proxies, it unboxes year and month on the
    /// calling thread before posting.
    /// </summary>
    class JavaInputAgeUICallback : AndroidJavaProxy
    {
        private LinkPurchase.InputAgeUICallback callback;
        public JavaInputAgeUICallback(LinkPurchase.InputAgeUICallback callback) : base("com.solleren.link.purchase.service.QuateMexPurchaseBridge$InputAgeCallback")
        {
            this.callback = callback;
        }

        public override AndroidJavaObject Invoke(string methodName, object[] javaArgs)
        {
            switch (methodName)
            {
                case "onComplete":
                    this.onComplete((int)javaArgs[0], (int)javaArgs[1]); // (int year, int month)
                    break;
                case "onCancel":
                    this.onCancel();
                    break;
            }
            return null;
        }

        private void onComplete(int year, int month)
        {
            LinkWrapper.Instance.PostAction(() => {
                this.callback(LinkUIResult.Success(), year, month);
            });
        }

        private void onCancel()
        {
            LinkWrapper.Instance.PostAction(() => {
                // A cancel reports UserCanceled with -1 for both year and month.
                this.callback(LinkUIResult.UserCanceled(), -1, -1);
            });
        }
    }

    /// <summary>
    /// Proxy for product fetches that converts the Java product list into ProductInfo objects.
    /// </summary>
    class JavaFetchProductsCallback : AndroidJavaProxy
    {
        private LinkPurchase.FetchProductsCallback callback;
        public JavaFetchProductsCallback(LinkPurchase.FetchProductsCallback callback) : base("com.solleren.link.purchase.service.QuateMexPurchaseBridge$FetchStoreProductsCallback")
        {
            this.callback = callback;
        }

        public override AndroidJavaObject Invoke(string methodName, object[] javaArgs)
        {
            switch (methodName)
            {
                case "onSuccess":
                    AndroidJavaObject javaProducts = (AndroidJavaObject)javaArgs[0];
                    List<ProductInfo> products = new List<ProductInfo>();
                    // The size is read once and each item is fetched with get(i). All of this
                    // happens on the thread Java calls from, before anything is posted.
                    for (int lim = javaProducts.Call<int>("size"), i = 0; i < lim; ++i)
                    {
                        AndroidJavaObject javaProduct = javaProducts.Call<AndroidJavaObject>("get", i);
                        var productId = javaProduct.Call<string>("getProductId");
                        // The micros string is divided by 1000000, so "1500000" becomes 1.5.
                        // Convert.ToDecimal gives 0 for null and throws for text that is not a
                        // number.
                        var priceAmount = System.Convert.ToDecimal(javaProduct.Call<string>("getPriceAmountMicros")) / 1000000;
                        // Passes the id, the title, the price text from getPrice, the computed
                        // amount and the description, in that order.
                        var product = new ProductInfo(
                            productId,
                            javaProduct.Call<string>("getTitle"),
                            javaProduct.Call<string>("getPrice"),
                            priceAmount,
                            javaProduct.Call<string>("getDescription")
                        );
                        products.Add(product);
                    }
                    onSuccess(products);
                    break;
                case "onFailure":
                    onFailure(AndroidJavaUtil.BuildLinkBridgeResult(javaArgs[0], javaArgs[1])); // String kind, String detail
                    break;
            }
            return null;
        }

        private void onSuccess(List<ProductInfo> products)
        {
            LinkWrapper.Instance.PostAction(() =>
            {
                this.callback(LinkResult.Success(), products);
            });
        }

        private void onFailure(LinkBridgeResult result)
        {
            LinkWrapper.Instance.PostAction(() =>
            {
                // On failure the callback still receives a list, empty rather than null.
                this.callback(result.ToLinkResult(), new List<ProductInfo>());
            });
        }
    }
}
