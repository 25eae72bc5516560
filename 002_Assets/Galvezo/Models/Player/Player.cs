/*
 * Holds the single player model for the session: the ID, a reactive name, the account code, and
 * the quest, bag and mission-count sub-models that the constructor creates. Initialize writes the
 * name and code through UserConfig only while IsTutorial is false. Setting IsTutorial to true
 * deletes that stored data. Update refreshes the bag and quest sub-models together. The last login
 * time is kept in client save data as ticks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galvezo.Network.Rpc;
using Galvezo.Utility.Config;
using UniRx;
using Galvezo.Utility;

namespace Galvezo.Models.Player
{
	public class Player
	{
		private static Player instance;

		private StringReactiveProperty playerName = new StringReactiveProperty();

		/// <summary>
		/// チュートリアルかどうか
		/// </summary>
		private bool isTutorial = false;

		// ---- METHODS -------------------------------
		private Player()
		{
			QuestProgress = new QuestProgress();
			BagInformation = new BagInformation();
			MissionAchievedCount = new MissionAchieveCount();
		}

		//  メソッド名：Initialize
		//  処　　　理：初期化を行う
		//  第一引数　：プレイヤーのID
		//  第二引数　：プレイヤーの名前
		//  第三引数　：プレイヤーコード
		public void Initialize(int playerID, string playerName, string code)
		{
			PlayerID = playerID;
			this.playerName.Value = playerName;
			AccountCode = code;
			if (!IsTutorial)
			{
				UserConfig.Write(playerName, code);
			}
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		public IObservable<Unit> Update()
		{
			// Both requests start together, and the result emits once after both have finished. An
			// error from either one reaches the subscriber.
			return Observable.WhenAll(new List<IObservable<Unit>>() { BagInformation.UpdateAsync(), QuestProgress.Update() });
		}


		/// <summary>
		/// 最後にゲームにログインした日時をPlayerPrefsに保存
		/// </summary>
		public void SetLastLoginDateTimeToPlayerPrefs(DateTime dateTime)
		{
			ClientSaveData.SetLong(ClientSaveDataKey.LastLoginDateTime, dateTime.Ticks);
		}

		/// <summary>
		/// 最後にゲームにログインした日時をPlayerPrefsから取得
		/// </summary>
		public DateTime GetLastLoginDateTimeByPlayerPrefs()
		{
			// A missing key falls back to 0. So a time that was never saved comes back as
			// DateTime.MinValue, and any positive value rebuilds the saved DateTime.
			long ticks = ClientSaveData.GetLong(ClientSaveDataKey.LastLoginDateTime, 0);
			if (ticks == 0)
			{
				return DateTime.MinValue;
			}
			return new DateTime(ticks);
		}

		// ---- PROPERTY -------------------------------
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public int PlayerID
		{
			private set;
			get;
		}

		public IReadOnlyReactiveProperty<string> PlayerName
		{
			get { return playerName; }
		}

		/// <summary>
		/// プレイヤーコード
		/// </summary>
		public string AccountCode
		{
			private set;
			get;
		}

		/// <summary>
		/// クエスト進行状態
		/// </summary>
		public QuestProgress QuestProgress
		{
			private set;
			get;
		}

		/// <summary>
		/// アイテム所持状態情報
		/// </summary>
		public BagInformation BagInformation
		{
			private set;
			get;
		}

		/// <summary>
		/// 達成報酬受取回数
		/// </summary>
		public MissionAchieveCount MissionAchievedCount
		{
			private set;
			get;
		}

		/// <summary>
		/// セッション中のプレイヤー
		/// </summary>
		public static Player Instance
		{
			// The instance is created on first access and kept for the rest of the process. The
			// constructor is private, so this is the only way to get a Player.
			get { return instance ?? (instance = new Player()); }
		}

		public bool IsTutorial
		{
			get
			{
				return isTutorial;
			}
			set
			{
				isTutorial = value;
				//チュートリアルの時はPlayerPrefsから削除
				if (value)
				{
					UserConfig.Delete();
				}
			}
		}
	}
}
