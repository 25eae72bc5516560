/*
 * Instantiates playerPrefab, wraps it in a Player, and loads the model built from the appearance
 * for the given master ID. GenerateOwn also starts loading the lobby's common character sound
 * effects first, and only when an appearance is found; GenerateOther skips that.
 */
using System;
using Galvezo.Asset;
using Galvezo.Character;
using Galvezo.Character.Avatar;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Galvezo.Scene.Lobby.Character
{
    // 設定したプレーヤーIDとかを初期化してプレーヤーを返すやつ
    // ロビーでしか使わない
    public class PlayerGenerator : MonoBehaviour
    {
        [SerializeField] private GameObject playerPrefab;

        /// <summary>
        /// Input for one player, copied straight into the Player constructor.
        /// </summary>
        public struct Parameter
        {
            public PlayerID playerID;
            public string masterID;
            public string name;
            public Vector3 position;
            public float angle;
        }

        public Player GenerateOwn(Parameter parameter)
        {
            CharacterAppearanceSetting appearanceSetting = Singleton<Locator>.Instance.Character.GetOrDefaultAppearance(parameter.masterID);
            if (appearanceSetting != null)
            {
                // The empty Subscribe only starts the load; AddTo disposes it when this
                // generator's GameObject is destroyed.
                SoundLoader.LoadCharacterCommonSe(appearanceSetting.model, SoundPurpose.LobbyCharacterSe).Subscribe().AddTo(gameObject);
            }
            return Generate(parameter, true);
        }

        public Player GenerateOther(Parameter parameter)
        {
            return Generate(parameter, false);
        }

        private Player Generate(Parameter parameter, bool isMySelf)
        {
            var go = Instantiate(playerPrefab);
            // The prefab is instantiated at its default pose; position and angle go to the
            // controller through Player.
            var player = new Player(go, parameter.playerID, parameter.name,parameter.masterID, parameter.position, parameter.angle, isMySelf);
            CharacterAppearanceSetting appearanceSetting = Singleton<Locator>.Instance.Character.GetOrDefaultAppearance(parameter.masterID);
            var source = new CharacterSource
            {
                BaseModel =  appearanceSetting.model,
                Motions = appearanceSetting.GetMotion()
            };
            player.LoadModel(source);
            return player;
        }
    }
}
