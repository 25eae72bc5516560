using System.Collections.Generic;
using Galvezo.Network.Rpc;
using Galvezo.UI;
using SolteRex;

namespace Galvezo.Models.Tutorial
{
	/// <summary>
	/// One guide plate pointing at one button. guidePlatePrefabName is also the lookup key into
	/// TutorialResourceHolder's cache, so it must match the prefab asset's own name.
	/// </summary>
	public class TutorialGuideData
	{
		/// <summary>
		/// ガイド表示前に掛けるウェイト時間
		/// </summary>
		public float startWaitSecond;
		/// <summary>
		/// ガイド用のプレハブ名
		/// このファイルの名称を使用する
		/// Resources配下にあるチュートリアル用のリソース置き場にこのプレハブがあることが前提
		/// </summary>
		public string guidePlatePrefabName;
		/// <summary>
		/// ガイドをかけるウィンドウのレイヤータイプ
		/// </summary>
		public Layer targetButtonParentWindowLayer;
		/// <summary>
		/// ガイドをかけるウィンドウのタイプ
		/// </summary>
		public WindowType targetButtonParentWindowType;
		/// <summary>
		/// ガイドをかけるボタンオブジェクトの名前
		/// ウィンドウからガイドをかけるボタンまでのツリーパスを記載する
		/// </summary>
		public string targetButtonObjectName;
	}

	public class TutorialPlayData
	{
		/// <summary>
		/// 再生するスキットのID
		/// </summary>
		public BattleSkitId skitId;
		/// <summary>
		/// 再生時に表示するガイドのリスト
		/// </summary>
		public List<TutorialGuideData> guideDataList;
		/// <summary>
		/// スキット終了時にかけるウェイト時間
		/// </summary>
		public float endWaitSecond;
		/// <summary>
		/// スキット完了時に登録するチェックポイント
		/// </summary>
		public TutorialProgress? recordCheckPoint;
	}

	/// <summary>
	/// Playable while the current checkpoint is below relatedCheckpoint and at or above
	/// premiseCheckPoint. A null premise always passes.
	/// </summary>
	public class TutorialData
	{
		/// <summary>
		/// チュートリアルのID
		/// </summary>
		public string tutorialId;
		/// <summary>
		/// このチュートリアルを再生するための前提条件のポイント
		/// </summary>
		public TutorialProgress? premiseCheckPoint;
		/// <summary>
		/// 再生後にクリアするポイント
		/// これが来たらもう再生しない
		/// </summary>
		public TutorialProgress relatedCheckpoint;
		/// <summary>
		/// 再生タイミング
		/// </summary>
		public TutorialStartTiming startTiming;
		/// <summary>
		/// チュートリアルで再生するスキットのリスト
		/// </summary>
		public List<TutorialPlayData> playDataList;
		/// <summary>
		/// チュートリアル実行時のセーブポイント
		/// </summary>
		public TutorialProgress? recordCheckPoint;
	}
}
