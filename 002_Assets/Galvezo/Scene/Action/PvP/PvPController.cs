/*
 * Runs a PvP match from the server's start and finish messages. Initialize flags the match as PvP,
 * stores the finish callback, subscribes to the receiver's two events and opens a ready window.
 * When the start message arrives, the window closes and collisions resume, and the intro plays
 * only if player loading is already done. OnDestroy removes both subscriptions.
 */
using System;
using SolteRex;
using SolteRex.Action;
using UnityEngine;

using Galvezo.Scene.Action.DirectionUI;
using Galvezo.Scene.Action.Input;
using Galvezo.UI;
using Galvezo.UI.Battle;
using Galvezo.Utility;

namespace Galvezo.Scene.Action.PvP
{
	public class PvPController : MonoBehaviour
	{
		[SerializeField]
		private DirectionUIParent directionUI;
		private System.Action<bool, KilledEnemy, float> onFinish;
		IReceiver receiver;

		PvPReady pvpReady;

		public PvPController()
		{
		}

		#region プロパティ
		public bool IsPvP
		{
			get;
			private set;
		}
		public IdentificationFriendOrFoe MyIdentificationFriendOrFoe
		{
			get;
			set;
		}

		public bool IsStarted
		{
			get;
			private set;
		}

		public bool IsCompletedPlayerLoading
		{
			get;
			set;
		}
		#endregion

		public void Initialize(IReceiver receiver, System.Action<bool, KilledEnemy, float> onFinish, System.Action<LogoutReason> onLogout)
		{
			IsPvP = true;
			this.onFinish = onFinish;
			this.receiver = receiver;
			receiver.OnRecvPvPStart += StartPvP;
			receiver.OnRecvPvPFinished += FinishPvP;

			pvpReady = SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.AddWindow<PvPReady>(WindowType.PvPReady, Layer.BackFront, false);
			pvpReady.Regist(onLogout);
		}

		private void OnDestroy()
		{
			if (receiver != null)
			{
				receiver.OnRecvPvPStart -= StartPvP;
				receiver.OnRecvPvPFinished -= FinishPvP;
			}
		}

		private void StartPvP(PvPStart param)
		{
			pvpReady.CloseWindow();

			// This turns collisions between objects on layer 8 back on.
			Physics.IgnoreLayerCollision(8, 8, false);

			if (IsCompletedPlayerLoading)
			{
				// When loading is not yet complete, neither the intro nor input enabling happens
				// here, but IsStarted is still set.
				directionUI.QuestStart(() => { ActionInputManager.Instance.EnableAll(SwitchingType.QuestStart, true); });
			}
			IsStarted = true;
		}

		private void FinishPvP(PvPFinished param)
		{
			// The win flag is true when the own team is not the losing team. An empty KilledEnemy
			// and 0 are passed.
			onFinish(MyIdentificationFriendOrFoe != param.losingTeam, new KilledEnemy(), 0f);
		}
	}
}
