/*
 * Debug command box for the action scene that lists its commands and turns them into requests sent
 * through Requester. SpawnEnemy sends its request only after the enemy resource load emits.
 * GiveEnchant checks the ID first and sends nothing for an unknown ID.
 */
using System.Collections.Generic;
using Galvezo.Utility;
using UniRx;
using UnityEngine;
using Galvezo.Scene.Action;

namespace Galvezo.DebugCommand
{
	public class ActionDebugCommandBox : DebugCommandBase
	{
		private Controller _actionController;
		Controller actionController
		{
			get
			{
				if (_actionController == null)
				{
					_actionController = GameObject.Find("SceneController").GetComponent<Controller>();
				}

				return _actionController;
			}
		}

		void Awake()
		{
			functions = new List<Command>
			{
				new Command {command = "Manual", description= "マニュアル", option = "コマンド名 引数 ..."},
				new Command {command = "SpawnEnemy", description = "エネミー生成", option = "ID"},
				new Command {command = "GiveEnchant", description = "エンチャント付与", option = "ID"},
			};

			Init();
		}

		public void SpawnEnemy(string id)
		{
			// The spawnEnemy request is sent inside the load callback. The subscription is bound
			// to this GameObject, so destroying it before the load emits means no request is sent.
			Locator.Instance.LoadDebugEnemyResource(id)
				.Subscribe(_ =>
				{
					var param = new SpawnEnemyParam();
					param.command = "spawnEnemy";
					param.enemyId = id;
					Requester.Instance.Send(param);
				})
				.AddTo(gameObject);
		}

		public void GiveEnchant(string id)
		{
			// An unknown ID yields null here, which logs and stops before any request is built.
			var setting = Locator.Instance.Enchant.GetOrDefault(new SolteRex.EnchantID(id));
			if (setting == null)
			{
				Debug.Log(id + "というエンチャントは存在しません。");
				return;
			}

			var param = new EnchantParam();
			param.command = "giveEnchant";
			param.enchantId = id;
			Requester.Instance.Send(param);
		}
	}
}
