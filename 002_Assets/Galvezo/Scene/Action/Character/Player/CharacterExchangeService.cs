/*
 * Switches the player's active character. The HP values are renotified and the usable normal
 * attacks are changed. When the outgoing character is not down, a sound plays and its change
 * cooldown starts; if sync is also set, the switch is sent through the session.
 */
using Galvezo.Character.Player;
using Galvezo.Effect;
using Galvezo.Network.ActionServer;
using Galvezo.Sound;
using Galvezo.Utility;
using System;
using UniRx;
using UnityEngine;

namespace Galvezo.Scene.Action.Character.Player
{
    public static class CharacterExchangeService
    {
        public static void OwnChangeCharacter(this PlayerCharacter player, int previousNumber, int newNumber, bool sync)
        {
            player.OtherChangeCharacter(previousNumber, newNumber);
            player.ChangeUsableNormalAttackSkills(newNumber);

            if (!player.CharacterDeck.Characters[previousNumber].State.IsDown.Value)
            {
                SoundManager.Instance.PlayGameSe("004_003_00307");
                // The cooldown starts full: both arguments are the character's ChangeCoolTime.
                float time = player.CharacterDeck.Characters[previousNumber].ChangeCoolTime;
                player.CharacterDeck.Characters[previousNumber].CoolDown.Change.SetTime(time, time);
            }

            if (sync && !player.CharacterDeck.Characters[previousNumber].State.IsDown.Value)
            {
                if (Session.Instance == null)
                {
                    return;
                }

                Session.Instance.Sender.SendChangePlayerCharacter(new SolteRex.Action.ChangePlayerCharacter()
                {
                    id = player.PersonalInformation.PlayerID,
                    characterNumber = newNumber
                });
            }
        }

        public static void OtherChangeCharacter(this PlayerCharacter player, int previousNumber, int number)
        {
            // Force-notifying with unchanged values makes subscribers such as HP gauges redraw for
            // the new character. MaxHp is notified first, so its listeners update before Hp's.
            player.Status.MaxHp.SetValueAndForceNotify(player.Status.MaxHp.Value);
            player.Status.Hp.SetValueAndForceNotify(player.Status.Hp.Value);
        }
    }
}
