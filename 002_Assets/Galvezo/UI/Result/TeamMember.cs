/*
 * Shows the party on the result screen: the local player in the first slot, the other players
 * after it, and a floating nice mark over a member when a reaction arrives. Set fills the slots
 * and records each player's slot by ID, and ShowNice and LogoutCharacter look the slot up from
 * that map.
 */
using System;
using System.Collections.Generic;
using Galvezo.Sound;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Result
{
    public class TeamMember : MonoBehaviour
    {
        [SerializeField]
        private Image nicePrefab;

        [SerializeField]
        private ResultCharacter[] characterObjects;

        private Dictionary<PlayerID, ResultCharacter> resultCharacters = new Dictionary<PlayerID, ResultCharacter>();

        public void Set(Galvezo.Scene.Action.PlayerCharacter myCharacter, Galvezo.Scene.Action.PlayerCharacter[] characters, Action<PlayerID> onSendNice)
        {
            this.SetCharacter(0, myCharacter, onSendNice);

            // Slot i takes characters[i - 1] while that exists; with four slots and two others,
            // slots 1 and 2 are filled and slot 3 is hidden.
            for (int i = 1; i < this.characterObjects.Length; i++)
            {
                if (characters.Length >= i)
                {
                    this.SetCharacter(i, characters[i - 1], onSendNice);
                }
                else
                {
                    this.characterObjects[i].SetActive(false);
                }
            }
        }

        private void SetCharacter(int index, Galvezo.Scene.Action.PlayerCharacter character, Action<PlayerID> onSendNice)
        {
            var setting = Locator.Instance.Character.GetOrDefaultMaster(character.CharacterDeck.CurrentCharacter.MasterId);
            var characterObject = this.characterObjects[index];
            characterObject.SetActive(true);
            characterObject.Initialize(character.PlayerID, character.PlayerName, string.Empty, setting.iconId, setting.rarity, setting.jankenAttribute, onSendNice);
            // Dictionary.Add throws if the same player ID is set twice.
            this.resultCharacters.Add(character.PlayerID, this.characterObjects[index]);
        }

        public void ShowNice(PlayerID id)
        {
            var nice = Instantiate(this.nicePrefab);
            nice.transform.SetParent(transform, false);

            // The ID must be one registered by Set, or the lookup throws.
            nice.rectTransform.anchoredPosition = this.resultCharacters[id].transform.localPosition;

            var nx = nice.transform.position.x;
            // The mark drifts up to 15 units sideways and rises 10 to 59 units over half a second,
            // then is destroyed.
            LeanTween.moveX(nice.gameObject, UnityEngine.Random.Range(nx - 15, nx + 15), 0.5f);
            LeanTween.moveY(nice.gameObject, nice.transform.position.y + UnityEngine.Random.Range(10, 60), 0.5f)
                .setEaseOutBack()
                .setOnComplete(() =>
                {
                    Destroy(nice.gameObject);
                });

            SoundManager.Instance.PlaySystemSe("se_sys_nice");
        }

        public void ShowStamp(PlayerID id, IconID icon)
        {
        }

        public void LogoutCharacter(PlayerID id)
        {
            // Unknown IDs are ignored here.
            if(this.resultCharacters.ContainsKey(id))
            {
                this.resultCharacters[id].Logout();
            }
        }
    }
}
