/*
 * A UI window that shows a title and one button per display name. A click passes that name to
 * onSelect and, when close is true, destroys the window. Setup adds buttons without removing
 * earlier ones, so calling it twice leaves both sets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo
{
    namespace SkitPlayer
    {
        public class SkitSelectWindow : MonoBehaviour
        {
            [SerializeField]
            private Text title;
        
            [SerializeField]
            private Transform buttonRoot;
        
            [SerializeField]
            private Button buttonPrefab;
            
            public void Setup(string title, string[] displayNames, Action<string> onSelect, bool close=true)
            {
                this.title.text = title;
                foreach (var item in displayNames){
                    var instance = Instantiate(buttonPrefab);
                    // This local copy gives each click handler its own name rather than a shared
                    // loop variable.
                    var displayName = item;
                    // The button prefab needs a child named "Text" with a Text component, or this
                    // line throws.
                    instance.transform.Find("Text").GetComponent<Text>().text = displayName;
                    instance.onClick.AddListener(() =>
                    {
                        onSelect(displayName);
                        if (close)
                        {
                            Destroy(gameObject);
                        }
                    });
                    // Passing false keeps the prefab's local layout when the button is placed
                    // under buttonRoot.
                    instance.transform.SetParent(buttonRoot, false);
                }
            }

            public void Close()
            {
                Destroy(gameObject);
            }
        }
    }
}
