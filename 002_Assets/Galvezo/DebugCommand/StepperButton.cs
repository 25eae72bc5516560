/*
 * Wires a minus button and a plus button to one callback that receives -1 or +1. The caller
 * decides what a single step means.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.DebugCommand
{
    /// <summary>
    /// 数値増減ボタンのボタンを振る舞いをまとめたもの
    /// デバッグ用
    /// </summary>
    internal class StepperButton : MonoBehaviour
    {
        [SerializeField]
        private Button minusButton;
        [SerializeField]
        private Button plusButton;

        public void RegisterEvent(Action<int> onValueChanged)
        {
            // Runtime listeners are cleared on both buttons, so repeated registration never
            // invokes the callback twice per press.
            minusButton.onClick.RemoveAllListeners();
            minusButton.onClick.AddListener(() => onValueChanged(-1));

            plusButton.onClick.RemoveAllListeners();
            plusButton.onClick.AddListener(() => onValueChanged(1));
        }
    }
}
