/*
 * Provides two singleton bases. The plain one holds a single static instance built with new T().
 * The MonoBehaviour one finds an existing component on first access, or creates a GameObject for
 * it.
 */
using UnityEngine;

namespace Galvezo.Utility
{
    /// <summary>
    /// シングルトンクラス
    /// </summary>
    /// <typeparam name="T">シングルトン対象クラスの型</typeparam>
    public abstract class Singleton<T> where T : class, new()
    {

        private static readonly T instance = new T();

        protected Singleton() { }

        public static T Instance
        {
            get
            {
                return instance;
            }
        }

    }

    public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;
        private static object syncObj = new object();
        private static bool applicationIsQuitting = false;

        public static T Instance
        {
            get
            {
                if (applicationIsQuitting)
                {
                    return null;
                }

                if (instance == null)
                {
                    // FindObjectOfType returns only active objects. When several exist, the one
                    // found is returned at once, and it is not kept across scene loads.
                    instance = FindObjectOfType<T>();

                    if (FindObjectsOfType<T>().Length > 1)
                    {
                        return instance;
                    }

                    if (instance == null)
                    {
                        lock (syncObj)
                        {
                            GameObject singleton = new GameObject();
                            singleton.name = typeof(T).ToString() + " (singleton)";
                            // AddComponent runs the new component's Awake before this assignment,
                            // so a nested Instance call from that Awake finds the component
                            // through FindObjectOfType.
                            instance = singleton.AddComponent<T>();
                        }
                    }
                    // DontDestroyOnLoad works only on root objects, so a singleton placed as a
                    // child stays tied to its scene.
                    if (instance.transform.root == instance.transform)
                    {
                        DontDestroyOnLoad(instance.gameObject);
                    }
                }
                return instance;
            }
            private set
            {
                instance = value;
            }
        }

        void OnApplicationQuit()
        {
            applicationIsQuitting = true;
        }

        void OnDestroy()
        {
            Instance = null;
        }
    }
}
