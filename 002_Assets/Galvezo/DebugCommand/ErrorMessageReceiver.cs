/*
 * Forwards every error message raised by an IReceiver to the Unity error log, from construction
 * until Dispose removes the handler.
 */
using System;
using SolteRex.Action;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace Galvezo.DebugCommand
{
	public class ErrorMessageReceiver : IDisposable
	{
		IReceiver receiver;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="receiver">コマンド受信オブジェクト.</param>
		public ErrorMessageReceiver( IReceiver receiver )
		{
			this.receiver = receiver;

			this.receiver.OnRecvErrorMessage += OnRecvErrorMessage;
		}

		/// <summary>
		/// 開放処理.
		/// </summary>
		public void Dispose()
		{
			if( this.receiver != null )
			{
				this.receiver.OnRecvErrorMessage -= OnRecvErrorMessage;
			}

			// Clearing the reference makes a second call to Dispose skip the unsubscribe.
			this.receiver = null;
		}

		/// <summary>
		/// エラーメッセージ受信.
		/// </summary>
		/// <param name="param">Param.</param>
		void OnRecvErrorMessage( ErrorMessage param )
		{
			UnityEngine.Debug.LogError(param.errorMessage);
		}
	}
}
