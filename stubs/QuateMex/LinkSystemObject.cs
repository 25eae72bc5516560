// Stands in for the QuateMex SDK core: the SDK's own GameObject, which runs its HTTP coroutines and the actions bridges post to the main thread.
using UnityEngine;

namespace QuateMex.Impl
{
    public class LinkSystemObject : MonoBehaviour
    {
        private static LinkSystemObject instance;

        public static LinkSystemObject Instance
        {
            get
            {
                if (instance == null)
                {
                    var gameObject = new GameObject("LinkSystemObject");
                    DontDestroyOnLoad(gameObject);
                    instance = gameObject.AddComponent<LinkSystemObject>();
                }
                return instance;
            }
        }

        private void Update()
        {
            LinkWrapper.RunPostedActions();
        }
    }
}
