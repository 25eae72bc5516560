/*
 * Keeps an app-wide key-value store in a GameObject that is created on first use and marked
 * DontDestroyOnLoad, so values set in one scene can be read after another scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Utility
{
    public class SceneShared : MonoBehaviour
    {
        private static SceneShared instance;

        public static SceneShared Instance
        {
            get
            {
                // Unity's null check is also true once the object has been destroyed, so in that
                // case a fresh, empty store is created.
                if (instance != null)
                {
                    return instance;
                }
                var gameobject = new GameObject("SceneShared");
                instance = gameobject.AddComponent<SceneShared>();
                DontDestroyOnLoad(gameobject);

                return instance;
            }
        }

        readonly Dictionary<SceneSharedKey, object> shared = new Dictionary<SceneSharedKey, object>();

        public void Set<T>(SceneSharedKey key, T value)
        {
            shared[key] = value;
        }

        public T Get<T>(SceneSharedKey key)
        {
            // Throws KeyNotFoundException when the key is absent and InvalidCastException when the
            // stored value is not a T; TryGetValue returns false in both cases instead.
            return (T)(object)shared[key];
        }

        public bool TryGetValue<T>(SceneSharedKey key, out T value)
        {
            object data;
            if (shared.TryGetValue(key, out data) && data is T)
            {
                value = (T)data;
                return true;
            }
            value = default(T);
            return false;
        }

        public bool HasKey(SceneSharedKey key)
        {
            return shared.ContainsKey(key);
        }

        public void DeleteKey(SceneSharedKey key)
        {
            shared.Remove(key);
        }

        public void Clear()
        {
            shared.Clear();
        }
    }
}
