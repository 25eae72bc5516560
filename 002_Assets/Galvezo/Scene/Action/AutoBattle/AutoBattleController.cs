/*
 * Keeps every registered AutoBattle and updates all of them while IsActive is true. The own
 * character's auto mode is read from client save data, with NoUseSkill as the default, and applied
 * to that character. Each later change of its AutoBattleType is saved and then applied to every
 * registered character through Activate. Dispose drops that subscription and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Scene.Action.Input;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UnityEngine;

namespace Galvezo.Scene.Action.AutoBattle
{
    public class AutoBattleController : IDisposable
    {
        List<AutoBattle> characters = new List<AutoBattle>();
        AutoBattle ownCharacter;
        UniRx.CompositeDisposable disposables = new UniRx.CompositeDisposable();

        public AutoBattleController()
        {
            IsActive = false;
        }

        public bool IsActive { get; set; }

        public void Update()
        {
            if (IsActive == false) return;

            // Characters are updated in the order they were added.
            characters.ForEach(x => x.OnUpdate());
        }

        public void Dispose()
        {
            // The IsDisposed check allows Dispose to be called more than once.
            if (!disposables.IsDisposed)
                disposables.Dispose();

            ownCharacter = null;
            characters.Clear();
        }

        void ChangeOwnState(AutoBattle.Type type)
        {
            // Applies the own character's mode to every registered character, not only the own
            // one.
            Activate(type);
        }

        public void AddOwnCharacter(AutoBattle autoBattle)
        {
            ownCharacter = autoBattle;
            Add(autoBattle);

            // The mode is saved as an int and cast back to the enum.
            var initType = ClientSaveData.GetInt(ClientSaveDataKey.AutoMode, (int)AutoBattle.Type.NoUseSkill);
            ownCharacter.Character.ChangeAutoState((AutoBattle.Type)initType);
            ownCharacter.Character.AutoBattleType
                        .Subscribe(type =>
                        {
                            ClientSaveData.SetInt(ClientSaveDataKey.AutoMode, (int)type);
                            ChangeOwnState(type);
                        })
                        .AddTo(ownCharacter.Character.Controller.gameObject)
                        .AddTo(disposables);
        }

        void Add(AutoBattle AutoBattle)
        {
            // Adding the same instance twice is ignored, so it is not updated twice per frame.
            if (!characters.Contains(AutoBattle))
                characters.Add(AutoBattle);
        }

        void Remove(PlayerID playerID)
        {
            // Only the first entry with a matching PlayerID is removed.
            var autoBattle = characters.FirstOrDefault(x => x.Character.PlayerID == playerID);
            if (autoBattle != null)
                characters.Remove(autoBattle);
        }

        public void Activate(AutoBattle.Type type)
        {
            characters.ForEach(x => x.Activate(type));
        }
    }
}
