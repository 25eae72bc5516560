/*
 * Overhead name label: each value set on PlayerName is pushed into the Text, and hiding it
 * deactivates the whole GameObject.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Galvezo.Scene.Lobby.Character 
{
    public class PlayerInformation : MonoBehaviour, IOverheadComponent
    {
        [SerializeField] private Text playerNameText;

        private StringReactiveProperty playerName = new StringReactiveProperty();
        public StringReactiveProperty PlayerName => playerName;

        public void SetEnabledForRendering(bool enabled)
        {
            gameObject.SetActive(enabled);
        }

        private void Awake()
        {
            // A ReactiveProperty emits its current value on subscribe, so a name set before Awake
            // still shows.
            playerName.Subscribe(text => playerNameText.text = text);
        }
    }
}
