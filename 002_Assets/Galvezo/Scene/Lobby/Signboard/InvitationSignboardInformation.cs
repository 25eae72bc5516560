/*
 * Holds one signboard's host, ID, quest setting, member count and joinable flag. The quest ID,
 * difficulty and member limit are read through QuestSetting, and Distance calls the supplied
 * function on every read. Dispose only raises OnDispose, which SignboardGenerator uses to destroy
 * the matching view.
 */
using System;

using UniRx;
using UnityEngine;
using Galvezo.Models;

namespace Galvezo.Scene.Lobby.Signboard
{
	/// <summary>
	/// Kanshaが一括で提供している看板情報。
	/// 一部の状態はサーバーと非同期でありローカルのみで保持している。そのため、状態によっては事実と異なる場合がある。
	/// </summary>
	public class InvitationSignboardInformation : IDisposable
	{
		#region Eventss
		public event System.Action OnDispose;
		#endregion

		#region Fields
		/// <summary>
		/// Evaluated on each Distance read, so SignboardQueue compares distances as of the moment
		/// it sorts or inserts.
		/// </summary>
		Func<float> distanceCalculator;
		#endregion

		#region Properties
		/// <summary>ホストプレイヤーID</summary>
		public SolteRex.PlayerID HostPlayerID { get; private set; }
		/// <summary>どの看板か見分けるために使うID</summary>
		public SolteRex.Lobby.InvitationSignboardID SignboardID { get; private set; }
		/// <summary>クエストID</summary>
		public SolteRex.QuestID QuestID => QuestSetting.questId;
		/// <summary>クエスト推奨難易度</summary>
		public SolteRex.QuestDifficulty QuestDifficulty => QuestSetting.difficulty;
		/// <summary>参加者人数</summary>
		public ushort MemberCount { get; set; }
		/// <summary>参加可能か</summary>
		public bool IsJoinable { get; set; }
		/// <summary>参加者が制限人数に達しているか</summary>
		public bool Filled => MemberCount == LimitMemberCount;
		/// <summary>プレイヤーとの距離</summary>
		public float Distance => distanceCalculator();
		/// <summary>看板に描かれる制限人数</summary>
		public ushort LimitMemberCount => (ushort)QuestSetting.limitedNumberOfMembers;

		public QuestMasterSetting QuestSetting { get; private set; }		
		#endregion

		#region Constructor
		public InvitationSignboardInformation(SolteRex.PlayerID hostPlayerID, SolteRex.Lobby.InvitationSignboardID signboardID, QuestMasterSetting questSetting, ushort memberCount, Func<float> distanceCalculator)
		{
			HostPlayerID	= hostPlayerID;
			SignboardID		= signboardID;
			QuestSetting	= questSetting;
			MemberCount		= memberCount;
			// Starts joinable; callers clear it through the setter.
			IsJoinable		= true;
			this.distanceCalculator = distanceCalculator;
		}
		#endregion

		#region Dispose
		/// <summary>
		/// No cleanup of its own; it only notifies OnDispose subscribers.
		/// </summary>
		public void Dispose()
		{
			OnDispose?.Invoke();
		}
		#endregion
	}
}
