/*
 * Keeps the player's quest progress and the IDs of released chapters. Both come from one
 * GetQuestProgressesRequest in Update, which replaces the two lists and then raises onUpdate. The
 * query methods read those lists: a quest counts as released when it has a progress entry. A
 * chapter counts as released when its ID is in the released list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Network.Rpc;
using UnityEngine;
using UniRx;
using SolteRex;

namespace Galvezo.Models.Player
{
	/// <summary>
	/// クエスト進行状態情報
	/// </summary>
	public class QuestProgress
	{
		/// <summary>
		/// This stays null until the first Update response stores it, so chapter checks need Update
		/// to have completed first.
		/// </summary>
		private List<string> releasedChapterIds;
		public event System.Action onUpdate;

		public QuestProgress()
		{
			this.Progress = new List<global::Galvezo.Network.Rpc.QuestProgress>();
		}

		/// <summary>
		/// クエスト進行状態を更新する
		/// </summary>
		public IObservable<Unit> Update()
		{
			var req = new GetQuestProgressesRequest();
			return req.Send().Select(res =>
			{
				releasedChapterIds = res.response.ReleasedChapterIds;
				Progress = res.response.QuestProgresses;
				if (onUpdate != null)
				{
					onUpdate();
				}
				return Unit.Default;
			});
		}

		/// <summary>
		/// クエスト進行状態
		/// </summary>
		public List<global::Galvezo.Network.Rpc.QuestProgress> Progress
		{
			get;
			private set;
		}

		/// <summary>
		/// 指定したチャプターが開放されているか
		/// </summary>
		public bool IsRelease(QuestChapterID chapterId)
		{
			return releasedChapterIds.Contains(chapterId.Value);
		}

		/// <summary>
		/// 指定したクエストが開放されているか
		/// </summary>
		public bool IsRelease(QuestID id)
		{
			// Any progress entry for the ID counts as released, whatever its clear count is.
			return this.Progress.Any(x => x.Id == id.Value);
		}

		public bool IsRelease(QuestChapterID chapterId, QuestID id)
		{
			return IsRelease(chapterId) && IsRelease(id);
		}

		/// <summary>
		/// 指定したクエストが初クリアか
		/// iterationCountは、ヒストリー等で格納されたデータを使わずに直接取得する必要がある
		/// </summary>
		public bool IsNew(QuestID id)
		{
			// An unknown quest gives false, not "new". It is new only when its entry exists with
			// IterationCount 0.
			global::Galvezo.Network.Rpc.QuestProgress result = Progress.FirstOrDefault(x => x.Id == id.Value);
			if (result == null)
			{
				return false;
			}
			return result.IterationCount == 0;
		}

		/// <summary>
		/// クエストID毎のクリア回数
		/// </summary>
		public int GetClearCount(QuestID id)
		{
			// Returns 0 both for an unreleased quest and for a released quest that has never been
			// cleared. Use IsRelease to tell the two apart.
			global::Galvezo.Network.Rpc.QuestProgress result = Progress.FirstOrDefault(x => x.Id == id.Value);
			if (result == null)
			{
				return 0;
			}
			return result.IterationCount;
		}
	}
}
