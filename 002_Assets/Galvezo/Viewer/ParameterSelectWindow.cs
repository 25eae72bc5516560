/*
 * Fills a titled picker with one button per given name, and each button reports its name to the
 * callback when clicked. When close is true, a click destroys the whole window after the callback
 * runs. When close is false, the window stays open until Close is called. The button prefab needs
 * a child named "Text" that carries a Text component.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Galvezo.Viewer
{
    public class ParameterSelectWindow : MonoBehaviour
    {
        [SerializeField]
        Text title;

        [SerializeField]
        Transform buttonRoot;

        [SerializeField]
        Button buttonPrefab;

        public void Setup(string title, string[] displayNames, Action<string> onSelect, bool close = true)
        {
            this.title.text = title;
            foreach ( var v in displayNames)
            {
                var button = Instantiate(buttonPrefab);
                // param holds the name this button reports when clicked.
                var param = v;
                button.transform.Find("Text").GetComponent<Text>().text = param;
                button.onClick.AddListener(() =>
                {
                    onSelect(param);
                    if(close)
                    {
                        Destroy(gameObject);
                    }
                });
                button.transform.SetParent(buttonRoot, false);
            }
        }

        public void Close()
        {
            Destroy(gameObject);
        }
    }
}
