/*
 * Declares six message classes with no fields, each standing for one client-side event by its type
 * alone: load completion, automatic character change completion, logout request, player warp
 * completion, and the start and end of being blown away. Each constructor calls clear(), whose
 * body is empty, so instances carry no state.
 */
namespace SolteRex.Action
{
	/// <summary>
	/// ロード完了通知
	/// </summary>
	public class LoadCompleteNotification
	{
		public LoadCompleteNotification()
		{
			clear();
		}

		public void clear()
		{
		}
	}

	/// <summary>
	/// 自動キャラクター交代完了通知
	/// </summary>
	public class CompleteAutoCharacterChanging
	{
		public CompleteAutoCharacterChanging()
		{
			clear();
		}

		public void clear()
		{
		}
	}

	/// <summary>
	/// ログアウトリクエスト
	/// </summary>
	public class LogoutRequest
	{
		public LogoutRequest()
		{
			clear();
		}

		public void clear()
		{
		}
	}

	/// <summary>
	/// クライアントのプレイヤーワープ完了通知
	/// </summary>
	public class CompleteClientPlayerWarp
	{
		public CompleteClientPlayerWarp()
		{
			clear();
		}

		public void clear()
		{
		}
	}

	/// <summary>
	/// クライアントで吹き飛び開始
	/// </summary>
	public class BlowStartedByClient
	{
		public BlowStartedByClient()
		{
			clear();
		}

		public void clear()
		{
		}
	}

	/// <summary>
	/// クライアントで吹き飛び終了
	/// </summary>
	public class BlowFinishedByClient
	{
		public BlowFinishedByClient()
		{
			clear();
		}

		public void clear()
		{
		}
	}
}
