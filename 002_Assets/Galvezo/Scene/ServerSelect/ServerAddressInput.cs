/*
 * Holds one host and port pair from two input fields. IpAddress and Port are updated when editing
 * ends and listeners are notified, while Set fills both fields from code without raising the
 * event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Scene.ServerSelect
{
    class ServerAddressInput : MonoBehaviour
    {
        const uint maxPortNumber = 65535;

        [SerializeField]
        InputField ipAddressInput;

        [SerializeField]
        InputField portInput;

        public event System.Action OnChangeInput = () => { };

        public string IpAddress { get; set; }
        public uint Port { get; set; }

        void Awake()
        {
            ipAddressInput.onEndEdit.AddListener(_ => { UpdateInput(); });
            portInput.onEndEdit.AddListener(_ => { UpdateInput(); });
        }

        public void Set(string ip, uint port)
        {
            IpAddress = ip;
            Port = port;
            this.ipAddressInput.text = ip;
            this.portInput.text = port.ToString();
        }

        void UpdateInput()
        {
            IpAddress = ipAddressInput.text;

            uint port;
            // A port that is not a number or exceeds 65535 becomes 0. For example "70000" or "abc"
            // give 0, while "8080" is kept.
            var isValid = uint.TryParse(portInput.text, out port) && !(port > maxPortNumber);
            Port = isValid ? port : 0;

            OnChangeInput();
        }
    }
}
