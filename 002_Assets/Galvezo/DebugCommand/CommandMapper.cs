/*
 * Runs local follow-up actions when the server accepts a debug command. Requester's reply handler
 * passes the accepted command name to ExecuteCallback, which looks it up in a static table. The
 * table has one entry: a revive reply resets every deck character's down state and HP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galvezo.Character.Player;
using Galvezo.Scene.Action;


namespace Galvezo.DebugCommand {
    static public class CommandMapper {

        public const string reviveCommandName = "reviveStandbyCharacters";
        private static Controller _actionController;

        /// <summary>
        /// Lazily finds the scene controller by name, the same way as ActionDebugWindow.
        /// </summary>
        private static Controller actionController {
            get {
                if(_actionController == null) {
                    _actionController = GameObject.Find("SceneController").GetComponent<Controller>();
                }
                return _actionController;
            }
        }

        /// <summary>
        /// Names that are not in the table are silently ignored.
        /// </summary>
        static public void ExecuteCallback(string commandName) {
            if (commandMap.ContainsKey(commandName)) {
                commandMap[commandName]();
            }
        }

        /// <summary>
        /// Clears IsDown for every character in the player's deck and sets Hp to MaxHp.
        /// </summary>
        static private void ReviveCharactersUI() {
            var player = actionController.MyCharacter;

            foreach(var data in player.CharacterDeck.Characters) {
                data.Value.State.IsDown.Value = false;
                data.Value.Status.Hp.Value = data.Value.Status.MaxHp.Value;
            }
        }

        static private Dictionary<string, Action> commandMap = new Dictionary<string, Action>() {
            { reviveCommandName, ReviveCharactersUI }
        };

    }
}
