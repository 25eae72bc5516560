/*
 * Runs the character-selection step of strengthening. OnOpen builds the selected-character icon
 * and the list, clears the selection, and loads characters from the server behind a Darken
 * overlay. A selected character goes into a CurrentCharacter holder, which is passed to the
 * strengthen window or the limit-break window depending on whether the character is below its
 * level cap. When this window becomes active again, OnActivate puts the holder's character back
 * into the list and drops the selection if the character has nothing left to strengthen.
 */
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using SolteRex;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galvezo.Api;

namespace Galvezo.UI.Strengthening.Character
{
    /// <summary>
    /// A holder shared by reference, so every window given it reads the same, replaceable
    /// character.
    /// </summary>
    public class CurrentCharacter
    {
        public Network.Rpc.Character character;
    }

    public class StrengtheningWindow : Window
    {
        [SerializeField]
        private Galvezo.Icon.CharacterIcon characterIconPrefab;
        [SerializeField]
        private StrengtheningCharacterList characterList;
        [SerializeField]
        UnityEngine.UI.Button selectButton;
        [SerializeField]
        Transform characterIconRoot;
        [SerializeField]
        CharacterNameView nameView;

        Galvezo.Icon.CharacterIcon selectIcon;

        List<Galvezo.Network.Rpc.Character> characters;
        CurrentCharacter current = new CurrentCharacter();

        public override void OnOpen()
        {
            base.OnOpen();

            selectIcon = Instantiate(characterIconPrefab, characterIconRoot, false);
            selectIcon.onLongTap += OnLongTapCharacter;
            characterList.Initilized(OnSelectCharacter, OnLongTapCharacter);
            SetCharacter(null);

            selectButton.onClick.AddListener(OpenNextWindow);
            characterList.Initilized(OnSelectCharacter, OnLongTapCharacter);

            // Pop runs only in the response callback, pairing with this Push.
            UI.Darken.Instance.Push();
            Requester.Send(new GetCharactersRequest(), (GetCharactersResponse res) =>
            {
                characters = res.response.Characters;
                characterList.UpdateList(characters);
                UI.Darken.Instance.Pop();
            });
        }

        public override void OnClose()
        {
            selectIcon.onLongTap -= OnLongTapCharacter;
            base.OnClose();
        }

        public override void OnActivate()
        {
            base.OnActivate();
            // The list entry with the same id is replaced by the holder's character object.
            var target = characters.FirstOrDefault(x => x.Id == current.character.Id);
            characters.Remove(target);
            characters.Add(current.character);
            // A character at its cap that cannot be limit broken further is deselected after a
            // dialog, so the SetCharacter below then receives null.
            if (current.character.Level >= current.character.GetLimitLevel() && !current.character.IsLimitBreak())
            {
                SingletonMonoBehaviour<Controller>.Instance.ShowTextDialog(new MessageId("Msg_Str_0560"));
                SetCharacter(null);
            }

            // The list is refreshed before reselecting, because Select only marks entries already
            // in the list.
            characterList.UpdateList(characters);
            SetCharacter(current.character);
        }

        public override bool OnBackKey()
        {
            // Does nothing with the back key and returns true.
            return true;
        }

        void SetCharacter(Network.Rpc.Character character)
        {
            current.character = character;
            // While nothing is selected the next button stays disabled, and OpenNextWindow also
            // checks for this.
            if (current.character == null)
            {
                selectIcon.gameObject.SetActive(false);
                nameView.UnSetCharacter();
                selectButton.interactable = false;
                characterList.Select(string.Empty);
                return;
            }
            nameView.SetCharacter(character);
            selectIcon.gameObject.SetActive(true);
            selectIcon.Set(current.character);
            selectButton.interactable = true;
            characterList.Select(current.character.Id);
        }

        void OnSelectCharacter(string id)
        {
            var character = characters.FirstOrDefault(x => x.Id == id);
            var limitlevel = character.GetLimitLevel();
            // Same rule as in OnActivate: a character at its cap with no limit break left cannot
            // be chosen.
            if (limitlevel <= character.Level && !character.IsLimitBreak())
            {
                SingletonMonoBehaviour<Controller>.Instance.ShowTextDialog(new MessageId("Msg_Str_0570"));
                SetCharacter(null);
                return;
            }

            SetCharacter(character);
        }

        void OnLongTapCharacter(string id)
        {
            SingletonMonoBehaviour<Controller>.Instance.OpenCharacterDetailWindow(characters.FirstOrDefault(x => x.Id == id));
        }
        void OnLongTapCharacter(Network.Rpc.Character character)
        {
            SingletonMonoBehaviour<Controller>.Instance.OpenCharacterDetailWindow(character);
        }

        void OpenNextWindow()
        {
            if(current.character == null)
            {
                return;
            }

            var limitLevel = current.character.GetLimitLevel();
            // Below the cap the character can gain levels, and at or above it the next step is a
            // limit break; for example, level 40 with cap 40 opens the limit breaker.
            if (current.character.Level < limitLevel)
            {
                OpenStrengthener();
            }
            else
            {
                OpenLimitBreaker();
            }
        }

        private void OpenStrengthener()
        {
            var w = SingletonMonoBehaviour<Controller>.Instance.AddWindow<CharacterStrengthener>(WindowType.CharacterStrengthener, Layer.Back, false);
            // Each child window gets the shared holder and a callback that opens the other kind of
            // window.
            w.Initialized(current, OpenLimitBreaker);
        }

        private void OpenLimitBreaker()
        {
            var w = SingletonMonoBehaviour<Controller>.Instance.AddWindow<CharacterLimitBreaker>(WindowType.CharacterLimitBreaker, Layer.Back, false);
            w.Initialized(current, OpenStrengthener);
        }
    }
}
