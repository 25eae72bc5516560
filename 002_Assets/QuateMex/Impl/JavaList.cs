/*
 * Thin wrapper over a java.util.ArrayList: add strings or Java objects, read the size, and fetch
 * elements by index.
 */
using UnityEngine;

namespace QuateMex.Impl
{
    internal class JavaList
    {
        public JavaList()
        {
            JavaObject = new AndroidJavaObject("java.util.ArrayList");
        }

        public AndroidJavaObject JavaObject { get; private set; }

        public void Add(string element)
        {
            JavaObject.Call<bool>("add", element);
        }

        public void Add(AndroidJavaObject element)
        {
            JavaObject.Call<bool>("add", element);
        }

        public int Size()
        {
            return JavaObject.Call<int>("size");
        }

        public string Get(int index)
        {
            // Elements are read as strings, so this fits lists built with Add(string).
            return JavaObject.Call<string>("get", index);
        }
    }
}
