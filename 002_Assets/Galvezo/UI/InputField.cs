/*
 * Keeps a single-line input field free of line breaks: when enableOneLine is set, the text is
 * checked every frame, and any \n or \r is removed and written back.
 */
using UnityEngine;
using System;
using UniRx;

namespace Galvezo.UI
{
    [AddComponentMenu("UI/Galvezo/InputField")]
    public class InputField : UnityEngine.UI.InputField
    {
        [SerializeField]
        private bool enableOneLine;

        protected override void Start()
        {
            if (enableOneLine)
            {
                // Writing the stripped text back changes it once more, but the next check finds
                // nothing to remove; AddTo ends the watch along with the component.
                this.ObserveEveryValueChanged(x => x.text).Subscribe((_) => IgnoreReturn(text)).AddTo(this);
            }
        }

        private void IgnoreReturn(string input)
        {
            input = input.Replace("\n", string.Empty);
            input = input.Replace("\r", string.Empty);
            text = input;
        }
    }
}
