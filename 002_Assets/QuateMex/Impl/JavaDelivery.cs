/*
 * Converts deliveries between C# and Java: one constructor wraps an existing Java Delivery, the
 * other builds one from a C# Delivery, ToMono reads it back, and List packs an array into a Java
 * ArrayList.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuateMex.Impl
{
    internal class JavaDelivery
    {
        public JavaDelivery(AndroidJavaObject delivery)
        {
            JavaObject = delivery;
        }

        public JavaDelivery(Delivery delivery)
        {
            JavaObject = new AndroidJavaObject("com.aiming.link.purchase.model.Delivery", delivery.LinkOrderId, delivery.ProductId, delivery.StoreType, delivery.Receipt, delivery.Signature);
        }

        public AndroidJavaObject JavaObject { get; private set; }

        public Delivery ToMono()
        {
            // The Java constructor is not given a store transaction id, and this sets it to null,
            // so converting a Delivery to Java and back drops that value.
            return new Delivery(
                JavaObject.Call<string>("getLinkOrderId"),
                JavaObject.Call<string>("getProductId"),
                JavaObject.Call<string>("getStoreType"),
                JavaObject.Call<string>("getReceipt"),
                storeTransactionId: null,
                signature: JavaObject.Call<string>("getSignature"));
        }

        public static JavaList List(Delivery[] deliveries)
        {
            JavaList javaList = new JavaList();
            foreach (Delivery delivery in deliveries)
            {
                javaList.Add(new JavaDelivery(delivery).JavaObject);
            }
            return javaList;
        }
    }
}
