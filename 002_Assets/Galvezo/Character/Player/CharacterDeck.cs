/*
 * Groups the party's characters keyed by their order number, building one Character per synced
 * status with a shared controller, and tracks which one is active. The Current getters forward to
 * the active character's members and look it up on each access, so they follow ChangeCharacter
 * immediately. Switching starts waiting recovery on the outgoing character and stops it on the
 * incoming one.
 */
namespace Galvezo.Character.Player
{
    using Galvezo.Character.Avatar;
    using Galvezo.Character.Status;
    using System;
    using System.Collections.Generic;

    public class CharacterDeck : IDisposable
    {
        public CharacterDeck(int currentNumber, AbstractController controller, SolteRex.Action.SyncCharacterStatus[] syncStatuses)
        {
            this.CurrentNumber = currentNumber;
            this.Characters = new Dictionary<int, Character>();
            for (int i = 0; i < syncStatuses.Length; i++)
            {
                // Every character gets the same controller, so all their collision layers and
                // immune effects point at that controller's mover and model.
                var character = new Character(syncStatuses[i].characterStatus.id, controller, syncStatuses[i].characterStatus);
                // Dictionary.Add throws if two statuses share the same order.
                this.Characters.Add(syncStatuses[i].order, character);
            }
        }

        // 自分が指定したキャラデッキのキャラ番号
        public int CurrentNumber { get; private set; }
        public Dictionary<int, Character> Characters { get; private set; }

        // 戦闘中のキャラの取得。ステータスが欲しい場合は下部のCurrentStatusを使用する。
        public Character CurrentCharacter
        {
            get
            {
                // CurrentNumber is never checked against the keys; a number with no entry throws
                // KeyNotFoundException here.
                return this.Characters[this.CurrentNumber];
            }
        }

        // 各インターフェースを提供するためのゲッタ群
        public CharacterStatus CurrentStatus
        {
            get
            {
                return this.CurrentCharacter.Status;
            }
        }

        public CharacterState CurrentState
        {
            get
            {
                return this.CurrentCharacter.State;
            }
        }

        public CharacterSkill CurrentSkill
        {
            get
            {
                return this.CurrentCharacter.Skill;
            }
        }

        public CoolDownSet CurrentCoolDown
        {
            get
            {
                return this.CurrentCharacter.CoolDown;
            }
        }

        public float CurrentMoveSpeed
        {
            get
            {
                return this.CurrentCharacter.MoveSpeed;
            }
        }

        public float CurrentChangeCoolTime
        {
            get
            {
                return this.CurrentCharacter.ChangeCoolTime;
            }
        }

        // キャラ入れ替え
        public void ChangeCharacter(int number)
        {
            // The outgoing character starts recovering on the bench; if number equals
            // CurrentNumber, the next line stops that same timer again.
            CurrentCharacter.WaitingRecovery();
            // An unknown number throws here, after the current character's timer has already
            // started and before CurrentNumber changes.
            Characters[number].Dispose();
            this.CurrentNumber = number;
        }

        public void Dispose()
        {
            // Stops every character's recovery timer.
            foreach (var c in this.Characters.Values)
            {
                c.Dispose();
            }
        }
    }
}
