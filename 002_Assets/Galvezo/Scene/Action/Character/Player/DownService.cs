/*
 * Moves a player into and out of the down state. A knocked-out own player first gets the input
 * lock, the grayscale effect and an attack reset. Any knocked-out player then goes through
 * DownWithBlow unless an enchanted blow is already in progress. A player who is not knocked out is
 * snapped in place, has skills cancelled, loops the blow motion and loses collision.
 * ReturnToBattle undoes the input lock and grayscale for the own player, snaps the player back,
 * restores the default motion and collider, and writes the given HP.
 */
using Galvezo.Battle.Enchant;
using Galvezo.Camera;
using Galvezo.Character;
using Galvezo.Character.Animation;
using Galvezo.Character.Avatar;
using Galvezo.Character.Player;
using Galvezo.Scene.Action.Input;
using System;
using UnityEngine;

namespace Galvezo.Scene.Action.Character.Player
{
    public static class  DownService
    {
        public static void Down(this PlayerCharacter player, Vector3 position, float angle)
        {
            if (player.IsKnockedOut)
            {
                if (player.IsMyself)
                {
                    ActionInputManager.Instance.EnableAll(SwitchingType.Down, false);
                    CameraController.Instance.GrayscaleAnimation.Animate();

                    (player.Controller as OwnController).AttackControl.Reset();
                }

                if (player.State.IsBlow.Value)
                {
                    var enchantedBlow = player.battleBroadcaster.GetEnchantedBlowDown(player.PlayerID.Value);
                    
                    // Nothing more is done when an enchanted blow is already blowing or down.
                    // Otherwise the running blow is cancelled before the dead direction starts.
                    if (enchantedBlow != null && enchantedBlow.IsBlowingOrDown)
                    {
                        return;
                    }

                    player.battleBroadcaster.CancelBlow(player.PlayerID.Value);
                    player.DownWithBlow(position, angle);
                    
                    return;
                }

                player.DownWithBlow(position, angle);

                return;
            }

            player.DownInternal(position, angle);
        }

        private static void DownWithBlow(this PlayerCharacter player, Vector3 position, float angle)
        {
            // The cast yields null for controllers that are not avatar controllers, and those skip
            // the snap.
            var avatar = player.Controller as Galvezo.Character.Avatar.Controller;
            if (avatar != null)
            {
                avatar.Mover.RepositionImmediate(position);
                avatar.Mover.ReangleImmediate(angle);
                avatar.Mover.Stop();
            }

            player.battleBroadcaster.CancelSkill(player.PlayerID.Value, SolteRex.SkillCancelReason.KnockDown);
            player.Controller.Motion.Freezing = true;
            BlowDown.StartDeadDirection(player.battleBroadcaster, player);
        }
        
        private static void DownInternal(this PlayerCharacter player, Vector3 position, float angle)
        {
            var avatar = player.Controller as Galvezo.Character.Avatar.Controller;
            if (avatar != null)
            {
                avatar.Mover.RepositionImmediate(position);
                avatar.Mover.ReangleImmediate(angle);
                avatar.Mover.Stop();
            }

            player.battleBroadcaster.CancelSkill(player.PlayerID.Value, SolteRex.SkillCancelReason.KnockDown);

            // The blow motion loops with infinite duration after a 0.2-second crossfade, until
            // ReturnToBattle crossfades back to the default.
            player.Controller.Motion.CrossFade("motion_blow", Galvezo.Character.Animation.Motion.infinityDuration, TimeSpan.FromSeconds(0.2), 1.0f);

            // Requires a Collider on the controller. Without one, GetComponent returns null and
            // this line throws.
            player.Controller.GetComponent<Collider>().enabled = false;
        }

        public static void ReturnToBattle(this PlayerCharacter player, Vector3 position, float angle, int currentHP, int maxHP)
        {
            if (player.IsMyself)
            {
                ActionInputManager.Instance.EnableAll(SwitchingType.Down, true);
                CameraController.Instance.GrayscaleAnimation.Finish();
            }

            player.ReturnToBattleInternal(position, angle, currentHP, maxHP);
        }

        private static void ReturnToBattleInternal(this PlayerCharacter player, Vector3 position, float angle, int currentHP, int maxHP)
        {
            var avatar = player.Controller as Galvezo.Character.Avatar.Controller;
            if (avatar != null)
            {
                avatar.Mover.RepositionImmediate(position);
                avatar.Mover.ReangleImmediate(angle);
                avatar.Mover.Stop();
            }

            player.Controller.Motion.CrossFadeToDefault();

            player.Controller.GetComponent<Collider>().enabled = true;

            player.Status.Hp.Value = currentHP;
            // Hp is written before MaxHp, so an Hp listener that reads MaxHp sees the old maximum
            // at that moment.
            player.Status.MaxHp.Value = maxHP;
        }
    }
}
