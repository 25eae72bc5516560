/*
 * Builds player characters from one prefab and fills in a model source for each character in the
 * deck. The own player is built directly through GenerateOwn. Callers can wait for it with
 * GenerateWaitMyCharacterObservable, which polls a flag set once LoadOwnPlayerResources emits.
 * Other players are only generated after their resources finish loading. GenerateParameter turns
 * sync messages into the Parameter struct that both paths take.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galvezo.Character;
using Galvezo.Character.Status;
using Galvezo.Utility;
using SolteRex;
using SolteRex.Action;
using UniRx;
using UnityEngine;

namespace Galvezo.Scene.Action.Character
{
	/// <summary>
	/// プレイヤーを生成する所
	/// </summary>
	public class PlayerGenerator : MonoBehaviour
	{
		/// <summary>
		/// プレイヤーのプレハブ 中身の組み立ては必要
		/// </summary>
		[SerializeField]
		private GameObject playerPrefab = default;

		/// <summary>
		/// Only ever set to true in this class, so a wait that has finished once stays satisfied.
		/// </summary>
		private bool generatedMyCharacter;

		/// <summary>
		/// Holds the arguments for Generate.
		/// </summary>
		public struct Parameter
		{
			public PlayerID playerID;
			public string name;
			public Vector3 position;
			public float angle;
			public int currentCharacterOrder;
			public IdentificationFriendOrFoe identification;
			public SyncCharacterStatus[] statuses;
			public CharacterModelParts[] modelParts;
		}

		public PlayerCharacter GenerateOwn(Parameter param, BattleBroadcaster broadcaster)
		{
			// For the own player, currentCharacterOrder is passed as the character number.
			return Generate(param.playerID, param.name, param.position, param.angle, param.modelParts, param.statuses, true, param.currentCharacterOrder, param.identification, broadcaster);
		}

		public IObservable<Unit> LoadOwnPlayerResources(SyncCharacterStatus[] syncCharacterStatuses)
		{
			IObservable<Unit> ret = Singleton<Locator>.Instance.LoadOwnCharacterResource(syncCharacterStatuses);

			// Do is lazy, so the flag is set only when the returned stream is subscribed and emits
			// a value. A load that completes without emitting leaves waiters polling.
			return ret.Do(_ =>
			{
				generatedMyCharacter = true;
			});
		}

		public IObservable<PlayerCharacter> GenerateOtherObservable(Parameter param, int number, BattleBroadcaster broadcaster)
		{
			IObservable<Unit> observable = Singleton<Locator>.Instance.LoadOtherCharacterResource(param.statuses);

			// One PlayerCharacter is generated for each value the load emits.
			return observable.Select(_ => GenerateOther(param, number, broadcaster));
		}
		public IObservable<Unit> GenerateWaitMyCharacterObservable()
		{
			// The returned stream completes after the coroutine below finishes.
			return Observable.FromMicroCoroutine(WaitMyCharacterGenerating);
		}

		private PlayerCharacter GenerateOther(Parameter param, int number, BattleBroadcaster broadcaster)
		{
			// For other players, the caller-supplied number is used instead of the parameter's
			// currentCharacterOrder.
			return Generate(param.playerID, param.name, param.position, param.angle, param.modelParts, param.statuses, false, number, param.identification, broadcaster);
		}

		/// <summary>
		/// Each status is keyed by its order. A duplicate order makes Dictionary.Add throw after
		/// the prefab has already been instantiated.
		/// </summary>
		private PlayerCharacter Generate(PlayerID playerID, string playerName, Vector3 position, float angle, CharacterModelParts[] modelParts, SyncCharacterStatus[] statuses, bool isMyself, int characterNumber, IdentificationFriendOrFoe identification, BattleBroadcaster broadcaster)
		{
			GameObject obj = Instantiate(playerPrefab);
			var player = new PlayerCharacter(obj, playerID, playerName, position, angle, statuses, isMyself, characterNumber, identification, broadcaster);
			Dictionary<int, CharacterSource> modelSources = new Dictionary<int, CharacterSource>();
			Generic.Character.SettingHolderBundle holder = Singleton<Locator>.Instance.Character;
			foreach (SyncCharacterStatus status in statuses)
			{
				var appearance = Singleton<Locator>.Instance.Character.GetOrDefaultAppearance(status.characterStatus.masterId);
				var motion = Locator.GetCharacterSkillMotionNames(status.characterStatus.usableSkill);
				var defaultMotion = appearance.GetMotion();
				foreach (var pair in motion)
					defaultMotion[pair.Key] = pair.Value;
				modelSources.Add(status.order, new CharacterSource { BaseModel = appearance.model, Motions = defaultMotion });
			}
			player.CharacterModelSet.LoadModels(characterNumber, modelSources);
			return player;
		}
		
		private IEnumerator WaitMyCharacterGenerating()
		{
			// Checks once per frame. If the flag turns true in frame N, the loop exits on the next
			// check, and the extra yield below delays completion by one more frame.
			while (!generatedMyCharacter)
			{
				yield return null;
			}

			yield return null;
		}
		
		public Parameter GenerateParameter(global::SolteRex.Action.SyncMyCharacter message)
		{
			// The own player's message carries no model parts, so an empty array is used.
			return GenerateParameter(message.playerID, message.playerName, new Vector3(message.position.x, message.position.y, message.position.z), message.angle, message.currentCharacterOrder, message.identification, message.status, new CharacterModelParts[0]);
		}

		public Parameter GenerateParameter(OtherCharacter message)
		{
			// Other players are placed at ground height y = 0 from the movement's starting x and
			// z, with character order 0.
			return GenerateParameter(message.playerID, message.playerName, new Vector3(message.movement.fromX, 0, message.movement.fromZ), message.movement.angle.Value, 0, message.identification, message.status, message.modelParts);
		}
		private Parameter GenerateParameter(PlayerID id, string name, Vector3 position, float angle, int currentCharacterOrder, IdentificationFriendOrFoe iff, SyncCharacterStatus[] statuses, CharacterModelParts[] modelParts)
		{
			return new Parameter
			{
				playerID = id,
				name = name,
				position = position,
				currentCharacterOrder = currentCharacterOrder,
				angle = angle,
				identification = iff,
				statuses = statuses,
				modelParts = modelParts,
			};
		}
	}
}
