/*
 * One filter row: a label and a toggle that reports its new state together with the value it was
 * set up with.
 */
using System;
using UnityEngine;

namespace Galvezo.UI
{
    public class FilterDialogItem : MonoBehaviour
    {
        [SerializeField] private Toggle toggle;
        [SerializeField] private SyncText label;

        public void SetUp<T>(bool isOn, T data, string itemText, Action<bool, T> onValueChanged)
        {
            label.text = itemText;
            // isOn is set before the listener is added, so the initial state does not call back
            // into the dialog's lists.
            toggle.isOn = isOn;
            toggle.onValueChanged.AddListener((value) => onValueChanged(value, data));
        }
    }
}
