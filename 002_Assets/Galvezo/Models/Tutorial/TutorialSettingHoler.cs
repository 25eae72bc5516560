/*
 * Holds the fixed tutorial table and the single current checkpoint that decides which tutorials
 * may play. Each TutorialData becomes playable once its premiseCheckPoint has been reached, or
 * from the start when it has none. It stops being playable once its relatedCheckpoint has been
 * reached. RegisterCheckPoint stores a new checkpoint and also sets Player.IsTutorial.
 * SetTutorialProgress only stores the checkpoint. GetNotClearedTutorialResourceNames gathers the
 * distinct, non-empty guide prefab names of tutorials not yet cleared. Checkpoints are compared
 * with >=, so later checkpoints must have larger enum values.
 */
using System.Collections.Generic;
using System.Linq;
using Galvezo.Models.Player;
using Galvezo.Network.Rpc;
using Galvezo.UI;
using SolteRex;
using UnityEngine;

namespace Galvezo.Models.Tutorial
{
	public static class TutorialSettingHoler
	{
		/// <summary>
		/// イントロダクションスキットを表示するチャプターの id
		/// </summary>
		public static readonly QuestChapterID IntroductionSkitChapterID = new QuestChapterID("Chapter_Sto_N_001");
		/// <summary>
		/// イントロダクションスキットを表示するクエストの id
		/// </summary>
		public static readonly QuestID IntroductionSkitQuestId = new QuestID("Quest_Sto_N_001_S_001");
		/// <summary>
		/// イントロダクションスキットのスキット ID
		/// </summary>
		public static readonly SkitID IntroductionSkitId = new SkitID("Skit_Sto_N_001_001");
		/// <summary>
		/// 初回チュートリアルバトルを開始するクエスト ID
		/// </summary>
		public static readonly QuestID TutorialBattleQuestId = new QuestID("Quest_Tutorial_B_001");
		/// <summary>
		/// チュートリアルのセッティングデータ
		/// </summary>
		private static readonly List<TutorialData> tutorialDataList = new List<TutorialData>()
		{
			#region チュートリアル 1
			new TutorialData()
			{
				// Tutorial 1 has no premise, so it is playable from Started. It records
				// TutorialBattleFinished, the same value as its relatedCheckpoint, so recording it
				// also stops it from being offered again.
				tutorialId = "Tutorial_001_BattleResult",
				premiseCheckPoint = null,
				relatedCheckpoint = TutorialProgress.TutorialBattleFinished,
				startTiming = TutorialStartTiming.ShowBattleResult,
				playDataList = new List<TutorialPlayData>()
				{
					new TutorialPlayData()
					{
						skitId = new BattleSkitId("Lskit-Tutorial-001-a"),
						guideDataList = new List<TutorialGuideData>()
						{
							new TutorialGuideData()
							{
								// A guide that leaves startWaitSecond unset waits 0 seconds, the
								// float default. The second guide here waits 0.4 seconds and
								// targets a nested path, "end/button_questlist", under the same
								// Result window.
								startWaitSecond = 0,
								guidePlatePrefabName = "TutorialGuide_001_BattleResult-ToNext",
								targetButtonParentWindowLayer = Layer.Back,
								targetButtonParentWindowType = WindowType.Result,
								targetButtonObjectName = "button"
							},
							new TutorialGuideData()
							{
								startWaitSecond = 0.4f,
								guidePlatePrefabName = "TutorialGuide_002_BattleResult-ToQuestList",
								targetButtonParentWindowLayer = Layer.Back,
								targetButtonParentWindowType = WindowType.Result,
								targetButtonObjectName = "end/button_questlist"
							}
						}
					}
				},
				recordCheckPoint = TutorialProgress.TutorialBattleFinished,
			},
			#endregion
			#region チュートリアル 2
			new TutorialData()
			{
				tutorialId = "Tutorial_002_QuestList",
				premiseCheckPoint = TutorialProgress.TutorialBattleFinished,
				relatedCheckpoint = TutorialProgress.SecondSkitFinished,
				startTiming = TutorialStartTiming.ShowQuestList,
				playDataList = new List<TutorialPlayData>()
				{
					new TutorialPlayData()
					{
						// Tutorial 2 becomes playable after TutorialBattleFinished. Until
						// SecondSkitFinished is reached it is offered again. Its own
						// recordCheckPoint is left null.
						skitId = new BattleSkitId("Lskit-Tutorial-001-b"),
						guideDataList = new List<TutorialGuideData>()
						{
							new TutorialGuideData()
							{
								// This is the same Agree button path that the last guide of
								// tutorial 5 uses on the QuestSelect window.
								guidePlatePrefabName = "TutorialGuide_003_QuestList-Agree",
								targetButtonParentWindowLayer = Layer.Back,
								targetButtonParentWindowType = WindowType.QuestSelect,
								targetButtonObjectName = "LeaveButton_Area/Quest_Leave_Bg/Common_Button_Agree_n"
							},
						}
					}
				},
			},
			#endregion
			#region チュートリアル 3
			new TutorialData()
			{
				tutorialId = "Tutorial_003_Lobby",
				premiseCheckPoint = TutorialProgress.SecondSkitFinished,
				relatedCheckpoint = TutorialProgress.GashaCasted,
				startTiming = TutorialStartTiming.ShowLobbyAfterSkitQuest,
				playDataList = new List<TutorialPlayData>()
				{
					new TutorialPlayData()
					{
						// This play data sets endWaitSecond to 1 second; the other play data leave
						// it at 0.
						skitId = new BattleSkitId("Lskit-Tutorial-002-a"),
						guideDataList = new List<TutorialGuideData>()
						{
							new TutorialGuideData()
							{
								guidePlatePrefabName = "TutorialGuide_004_Lobby-FooterGasha",
								targetButtonParentWindowLayer = Layer.BackFront,
								targetButtonParentWindowType = WindowType.Footer,
								targetButtonObjectName = "gashya"
							},
						},
						endWaitSecond = 1f
					},
					new TutorialPlayData()
					{
						skitId = new BattleSkitId("Lskit-Tutorial-002-c"),
						guideDataList = new List<TutorialGuideData>()
						{
							new TutorialGuideData()
							{
								// Unity names instantiated prefabs with "(Clone)" appended, so
								// this path matches a button created at runtime inside
								// GashaButtonView.
								guidePlatePrefabName = "TutorialGuide_005_GashaMain-GashaButton",
								targetButtonParentWindowLayer = Layer.Back,
								targetButtonParentWindowType = WindowType.GashaMainWindow,
								targetButtonObjectName = "GashaButtonView/GashaButton(Clone)/Button"
							},
							new TutorialGuideData()
							{
								startWaitSecond = 0.4f,
								guidePlatePrefabName = "TutorialGuide_006_GashaCastDialog-OKButton",
								targetButtonParentWindowLayer = Layer.FrontBack,
								targetButtonParentWindowType = WindowType.GashaCastDialog,
								targetButtonObjectName = "Button/OKButton"
							},
						}
					}
				},
				recordCheckPoint = TutorialProgress.GashaCasted
			},
			#endregion
			#region チュートリアル 4
			new TutorialData()
			{
				tutorialId = "Tutorial_004_Team",
				premiseCheckPoint = TutorialProgress.GashaCasted,
				relatedCheckpoint = TutorialProgress.TeamUpdateFinished,
				startTiming = TutorialStartTiming.AfterCastTutorialGasha,
				playDataList = new List<TutorialPlayData>()
				{
					new TutorialPlayData()
					{
						// Tutorial 4 records TeamUpdateFinished on its second play data, after the
						// Omakase dialog guide, and not at tutorial level. The third play data
						// follows that checkpoint.
						skitId = new BattleSkitId("Lskit-Tutorial-003-a"),
						guideDataList = new List<TutorialGuideData>()
						{
							new TutorialGuideData()
							{
								guidePlatePrefabName = "TutorialGuide_007_GashaResult-FooterChara",
								targetButtonParentWindowLayer = Layer.BackFront,
								targetButtonParentWindowType = WindowType.Footer,
								targetButtonObjectName = "chara"
							},
							new TutorialGuideData()
							{
								startWaitSecond = 0.3f,
								guidePlatePrefabName = "TutorialGuide_008_GashaResult-FooterTeam",
								targetButtonParentWindowLayer = Layer.BackFront,
								targetButtonParentWindowType = WindowType.Footer,
								targetButtonObjectName = "organization"
							},
						}
					},
					new TutorialPlayData()
					{
						skitId = new BattleSkitId("Lskit-Tutorial-003-b"),
						guideDataList = new List<TutorialGuideData>()
						{
							new TutorialGuideData()
							{
								guidePlatePrefabName = "TutorialGuide_009_TeamMain-Omakase",
								targetButtonParentWindowLayer = Layer.Back,
								targetButtonParentWindowType = WindowType.Deck,
								targetButtonObjectName = "Button_Omakase"
							},
							new TutorialGuideData()
							{
								startWaitSecond = 0.4f,
								guidePlatePrefabName = "TutorialGuide_010_TeamOmakaseDialog-OK",
								targetButtonParentWindowLayer = Layer.FrontBack,
								targetButtonParentWindowType = WindowType.Dialog,
								targetButtonObjectName = "Common_window_2/button_common_ok"
							},
						},
						recordCheckPoint = TutorialProgress.TeamUpdateFinished
					},
					new TutorialPlayData()
					{
						skitId = new BattleSkitId("Lskit-Tutorial-003-c"),
						guideDataList = new List<TutorialGuideData>()
						{
							new TutorialGuideData()
							{
								// The final guide of tutorial 4 points at the footer's "home"
								// button on the BackFront layer.
								guidePlatePrefabName = "TutorialGuide_011_Lobby-FooterHome",
								targetButtonParentWindowLayer = Layer.BackFront,
								targetButtonParentWindowType = WindowType.Footer,
								targetButtonObjectName = "home"
							},
						}
					}
				},
			},
			#endregion
			#region チュートリアル 5
			new TutorialData()
			{
				tutorialId = "Tutorial_005_QuestList",
				premiseCheckPoint = TutorialProgress.TeamUpdateFinished,
				relatedCheckpoint = TutorialProgress.Finished,
				startTiming = TutorialStartTiming.AfterTeamTutorial,
				playDataList = new List<TutorialPlayData>()
				{
					new TutorialPlayData()
					{
						// Tutorial 5 ends by recording Finished. Once Finished is registered,
						// RegisterCheckPoint turns Player.IsTutorial off.
						skitId = new BattleSkitId("Lskit-Tutorial-003-d"),
						guideDataList = new List<TutorialGuideData>()
						{
							new TutorialGuideData()
							{
								guidePlatePrefabName = "TutorialGuide_012_Lobby-FooterQuest",
								targetButtonParentWindowLayer = Layer.BackFront,
								targetButtonParentWindowType = WindowType.Footer,
								targetButtonObjectName = "quest"
							},
						}
					},
					new TutorialPlayData()
					{
						skitId = new BattleSkitId("Lskit-Tutorial-003-e"),
						guideDataList = new List<TutorialGuideData>()
						{
							new TutorialGuideData()
							{
								// The second guide waits 0.5 seconds. Its path ends in
								// "QuestChapterItem(Clone) - 1", which matches an instantiated
								// chapter item with that exact name.
								guidePlatePrefabName = "TutorialGuide_013_QuestSelect-MainStory",
								targetButtonParentWindowLayer = Layer.Back,
								targetButtonParentWindowType = WindowType.QuestCategory,
								targetButtonObjectName = "Quest_Title_Area/Quest_Title_Main"
							},
							new TutorialGuideData()
							{
								startWaitSecond = 0.5f,
								guidePlatePrefabName = "TutorialGuide_014_QuestSelect-Chapter",
								targetButtonParentWindowLayer = Layer.Back,
								targetButtonParentWindowType = WindowType.QuestChapterMain,
								targetButtonObjectName = "ScrollArea/Viewport/Content/QuestChapterItem(Clone) - 1"
							},
						}
					},
					new TutorialPlayData()
					{
						skitId = new BattleSkitId("Lskit-Tutorial-003-f"),
						guideDataList = new List<TutorialGuideData>()
						{
							new TutorialGuideData()
							{
								guidePlatePrefabName = "TutorialGuide_015_QuestSelect-Agree",
								targetButtonParentWindowLayer = Layer.Back,
								targetButtonParentWindowType = WindowType.QuestSelect,
								targetButtonObjectName = "LeaveButton_Area/Quest_Leave_Bg/Common_Button_Agree_n"
							},
						}
					}
				},
				recordCheckPoint = TutorialProgress.Finished
			}
			#endregion
		};
		/// <summary>
		/// 現在のチュートリアルが何を終えたかどうかのチェックポイント
		/// </summary>
		private static TutorialProgress currentCheckPoint = TutorialProgress.Started;

		/// <summary>
		/// チェックポイントのセット
		/// </summary>
		/// <param name="tutorialProgress">更新するチェックポイント</param>
		public static void SetTutorialProgress(TutorialProgress tutorialProgress)
		{
			// Only the checkpoint changes; Player.IsTutorial is left as it was.
			currentCheckPoint = tutorialProgress;
		}

		/// <summary>
		/// チェックポイントの登録
		/// </summary>
		/// <param name="checkPoint">登録するチェックポイント</param>
		public static void RegisterCheckPoint(TutorialProgress checkPoint)
		{
			// Registering any checkpoint below Finished sets IsTutorial to true, and that setter
			// deletes the stored UserConfig. For example, registering GashaCasted sets the flag
			// and deletes the data, while registering Finished sets the flag to false and deletes
			// nothing.
			currentCheckPoint = checkPoint;
			// 終わっていないチュートリアルがあったら、チュートリアル中フラグを立てる
			Player.Player.Instance.IsTutorial = !CheckWhetherItPassedCheckPoint(TutorialProgress.Finished);
		}

		/// <summary>
		/// 指定したチェックポイントを通過しているかどうかをチェック
		/// </summary>
		public static bool CheckWhetherItPassedCheckPoint(TutorialProgress checkPoint)
		{
			// The comparison uses the enum's underlying values. It is true when the checkpoint
			// equals or is past the given one.
			return currentCheckPoint >= checkPoint;
		}

		/// <summary>
		/// 現在再生可能なチュートリアルのデータのリストを取得
		/// </summary>
		public static List<TutorialData> GetPlayableTutorialDataList()
		{
			// The filters below build new lists, so the static table is never modified. Callers
			// get a new list that holds the same TutorialData objects.
			var tutorialList = tutorialDataList;
			// 未クリアのチュートリアルのみ再生可能なので、未クリアのルップを取得
			tutorialList = tutorialList.Where(x => !CheckWhetherItPassedCheckPoint(x.relatedCheckpoint)).ToList();
			// 前提条件を満たしているルップだけを取得
			tutorialList = tutorialList.Where(x => x.premiseCheckPoint != null ? CheckWhetherItPassedCheckPoint(x.premiseCheckPoint.Value) : true).ToList();
			// Take the order Started < TutorialBattleFinished < SecondSkitFinished < GashaCasted <
			// TeamUpdateFinished < Finished with the current checkpoint at SecondSkitFinished.
			// Tutorials 1 and 2 are dropped as cleared, and 4 and 5 as unmet. Only tutorial 3
			// remains. At Finished the list is empty.
			return tutorialList;
		}

		/// <summary>
		/// 現在のチェックポイントを取得
		/// </summary>
		public static TutorialProgress? GetLatestCheckPoint()
		{
			// The current checkpoint is always returned, so the nullable result always has a value
			// here.
			return currentCheckPoint;
		}

		/// <summary>
		/// 未クリアのチュートリアルのリソース名のリストを取得
		/// </summary>
		public static IEnumerable<string> GetNotClearedTutorialResourceNames()
		{
			//未クリアのチュートリアルのみ取得したい
			var notClearedTutorialList = tutorialDataList.Where(x => !CheckWhetherItPassedCheckPoint(x.relatedCheckpoint));
			//全てのスキットデータを取得
			//ガイドデータのプレハブ名を取得し最後に重複削除
			return notClearedTutorialList.SelectMany(x => x.playDataList.SelectMany(y => y.guideDataList.Select(z => z.guidePlatePrefabName))).Distinct().Where(x => !string.IsNullOrEmpty(x));
		}
	}
}
