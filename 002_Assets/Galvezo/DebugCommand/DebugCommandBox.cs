/*
 * Registers a list of text commands for a debug console and implements them as private methods
 * that take the raw argument string, parse it, check it against the limits in
 * Locator.Instance.General.ItemLimitSetting or a fixed bound, and send a matching debug request
 * through Api.Requester. Commands with two arguments split the string on separator and read an ID
 * first and a number second. The entered value is echoed with SetLog right after the request is
 * handed to Send, and AddLog reports completion from the response callback. Some callbacks also
 * refresh the player's bag or quest progress once the server has applied the change.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections.Generic;
using Galvezo.Models.Player;
using Galvezo.Api;
using Galvezo.Network.Rpc;
using Galvezo.Generic.Strengthening;
using Galvezo.Generic.Quest;

using UniRx;

namespace Galvezo.DebugCommand
{
	using Player = Galvezo.Models.Player.Player;
	public class DebugCommandBox : DebugCommandBase
	{
		/// <summary>
		/// Range message shown for rejected input, where {0} is the lower bound and {1} the upper;
		/// for example GetAllCard passes 1 and 9, giving a line that reads 1～9.
		/// </summary>
		readonly string ErrorLogFormat =  "\n{0}～{1}の値を入力してください。";
		
		void Awake ()
		{
			// Each command string equals the name of a method below, and option lists the
			// arguments in the order that method reads them, for example the ID and then the count
			// for CreateCharacterPiece.
			functions = new List<Command> {
				new Command { command="Manual", description="マニュアル", option = "コマンド名 引数 ..." },
				new Command { command="SetLevel", description="レベル変更", option = "レベル"  },
				new Command { command="BeforeLevelUp", description="レベルアップ直前にする", option = "レベル"  },
				new Command { command="SetExp", description="経験値変更", option = "経験値"  },
				new Command { command="SetGold", description="お金変更", option = "金額"  },
				new Command { command="GetAllCharacterPieces", description="キャラかけら全種変更", option = "個数"  },
				new Command { command="CreateCharacterPiece", description="キャラかけら指定変更", option = "ID 個数"  },
				new Command { command="CreateUniversalPiece", description="万能かけら指定変更", option = "個数"  },
				new Command { command="SetSmallMaterial", description="キャラ強化素材小変更", option = "個数"  },
				new Command { command="SetMediumMaterial", description="キャラ強化素材中変更", option = "個数"  },
				new Command { command="SetLargeMaterial", description="キャラ強化素材大変更", option = "個数"  },
				new Command { command="SetAllMaterial", description="キャラ強化素材全部変更", option = "個数"  },
				new Command { command="GetAllCard", description="スキルカード全部獲得", option = "個数"  },
				new Command { command="GetCard", description="スキルカード個別獲得", option = "ID 個数"  },
				new Command { command="ChangeCardsLevel", description="スキルカードのレベル変更", option = "レベル"  },
				new Command { command="SetLimitBreakMaterial", description="限界突破素材変更", option = "ID 個数"  },
				new Command { command="SetLimitBreakAllMaterial", description="限界突破素材全部変更", option = "個数"  },
				new Command { command="ChangeIterationCountOfQuest", description="クエストのクリア回数変更", option = "クエストID 回数"  },
				new Command { command="FinishQuestByChapterId", description="章ID単位でクエストをクリア", option = "章ID" },
			};
			
			// Runs only after functions has been assigned, so the full command list already exists
			// when the base setup is called.
			Init();
		}
		
		private void SetLevel(string param)
		{
			// ToUint and ToInt return int.MinValue for an argument they cannot use, and the checks
			// in this class treat that value as failure and return before any request is sent.
			int level = ToUint(param);
			
			if (level == int.MinValue)
			{
				return;
			}
			
			Api.Requester.Send(new DebugChangeLevelRequest { Level = level },
				(DebugChangeLevelResponse res) =>
				{
					AddLog("送信が完了しました！");
				});
			
			// The echo is written as soon as the request has been passed to Send, while the
			// completion line is added only when the response callback runs.
			SetLog(string.Format("{0} => ", level));
		}
		
		private void BeforeLevelUp(string param)
		{
			int level = ToUint(param);
			
			if (level == int.MinValue)
			{
				return;
			}
			
			// The two requests are nested, so the experience change is sent only from the success
			// callback of the level change and always follows it.
			Api.Requester.Send(new DebugChangeLevelRequest { Level = level },
				(DebugChangeLevelResponse res) => 
				{
					// The -1 is sent unchanged, and its effect is decided on the server side.
					Api.Requester.Send(new DebugChangeExpRequest { Exp = -1 },
						(DebugChangeExpResponse res2) => 
						{
							AddLog("送信が完了しました！");
						});
				});
			
			SetLog(string.Format("{0} => ", level));
		}
		
		private void SetExp(string param)
		{
			// Parsed with ToInt, unlike the level and count commands, which use ToUint.
			int exp = ToInt(param);
			
			if (exp == int.MinValue)
			{
				return;
			}
			
			Api.Requester.Send(new DebugChangeExpRequest { Exp = exp },
				(DebugChangeExpResponse res) =>
				{
					AddLog("送信が完了しました！");
				});
			
			SetLog(string.Format("{0} => ", exp));
		}
		
		private void SetGold(string param)
		{
			int gold = ToUint(param);
			
			// Rejects a parse failure or an amount above the configured gold cap; with a cap of
			// 1000, an input of 1001 logs the range 1～1000 and sends nothing.
			if (gold == int.MinValue || gold > Locator.Instance.General.ItemLimitSetting.Gold)
			{
				AddLog(string.Format(ErrorLogFormat, 1, Locator.Instance.General.ItemLimitSetting.Gold));
				return;
			}
			
			Api.Requester.Send(new DebugChangeGoldRequest { Gold = gold },
				(DebugChangeGoldResponse res) =>
				{
					AddLog("送信が完了しました！");
					
					// Calls the bag's Update only after the server has confirmed the gold change.
					Player.Instance.BagInformation.Update();
				});
			
			SetLog(string.Format("{0} => ", gold));
		}
		
		private void GetAllCharacterPieces(string param)
		{
			int count = ToUint(param);
			
			if (count == int.MinValue || count > Locator.Instance.General.ItemLimitSetting.CharacterPiece)
			{
				AddLog(string.Format(ErrorLogFormat, 1, Locator.Instance.General.ItemLimitSetting.CharacterPiece));
				return;
			}
			
			Api.Requester.Send(new DebugGetAllCharacterPiecesRequest { Count = count },
				(DebugGetAllCharacterPiecesResponse res) =>
				{
					AddLog("送信が完了しました！");
				});
			
			SetLog(string.Format("{0} => ", count));
		}
		
		private void CreateCharacterPiece(string param)
		{
			// The first token is the piece ID, passed on as a plain string, and the second token
			// is the count.
			string[] parseList = param.Split(separator);
			
			string id = parseList[0];
			int count = ToUint(parseList[1]);
			
			if (count == int.MinValue || count > Locator.Instance.General.ItemLimitSetting.CharacterPiece)
			{
				AddLog(string.Format(ErrorLogFormat, 1, Locator.Instance.General.ItemLimitSetting.CharacterPiece));
				return;
			}
			
			Api.Requester.Send(new DebugCreateCharacterPieceRequest { Id = id, Count = count },
				(DebugCreateCharacterPieceResponse res) =>
				{
					AddLog("送信が完了しました！");
				});
			
			SetLog(string.Format("{0} {1} => ", id, count));
		}
		
		private void CreateUniversalPiece(string param)
		{
			int count = ToUint(param);
			
			if (count == int.MinValue || count > Locator.Instance.General.ItemLimitSetting.UniversalPiece)
			{
				AddLog(string.Format(ErrorLogFormat, 1, Locator.Instance.General.ItemLimitSetting.UniversalPiece));
				return;
			}
			
			Api.Requester.Send(new DebugCreateUniversalPieceRequest { Count = count },
				(DebugCreateUniversalPieceResponse res) =>
				{
					AddLog("送信が完了しました！");
				});
			
			SetLog(string.Format("{0} => ", count));
		}
		
		private void SetSmallMaterial(string param)
		{
			SendSetStrengthMaterial(new [] { MaterialId.SmallMaterialId }, param);
		}
		
		private void SetMediumMaterial(string param)
		{
			SendSetStrengthMaterial(new [] { MaterialId.MediumMaterialId }, param);
		}
		
		private void SetLargeMaterial(string param)
		{
			SendSetStrengthMaterial(new [] { MaterialId.LargeMaterialId }, param);
		}
		
		private void SetAllMaterial(string param)
		{
			// All three sizes receive the same count in a single request.
			var ids = new[] { MaterialId.SmallMaterialId, MaterialId.MediumMaterialId, MaterialId.LargeMaterialId };
			SendSetStrengthMaterial(ids, param);
		}
		
		/// <summary>
		/// Shared by the four material commands: it validates the count once against
		/// CharacterStrengtheningMaterial and then builds one StrengtheningMaterial entry per ID,
		/// so SetAllMaterial with 50 sends three entries, each with Count 50.
		/// </summary>
		private void SendSetStrengthMaterial(string[] ids, string param)
		{
			int count = ToUint(param);
			
			if (count == int.MinValue || count > Locator.Instance.General.ItemLimitSetting.CharacterStrengtheningMaterial)
			{
				AddLog(string.Format(ErrorLogFormat, 1, Locator.Instance.General.ItemLimitSetting.CharacterStrengtheningMaterial));
				return;
			}
			
			var list = new List<StrengtheningMaterial>();
			for (var i = 0; i < ids.Length; i++)
			{
				list.Add(new StrengtheningMaterial { Id=ids[i], Count=count });
			}
			
			Api.Requester.Send(new DebugChangeStrengtheningMaterialsRequest { Materials = list },
				(DebugChangeStrengtheningMaterialsResponse res) =>
				{
					AddLog("送信が完了しました！");
					
					var player = Player.Instance;
					player.BagInformation.Update();
				});
		}
		
		private void GetCard(string param)
		{
			string[] parseList = param.Split(separator);
			
			string id = parseList[0];
			int count = ToUint(parseList[1]);
			
			if (count == int.MinValue)
			{
				return;
			}
			
			Api.Requester.Send(new DebugCreateSkillCardsRequest { Id = id, Count = count },
				(DebugCreateSkillCardsResponse res) =>
				{
					AddLog("送信が完了しました！");
				},
				(RpcErrorException err)=> {
					AddLog("カードの所有枚数上限を超えました。");
				});
			
			SetLog(string.Format("{0} {1} => ", id, count));
		}
		
		private void GetAllCard(string param)
		{
			int count = ToUint(param);
			
			// Accepts at most 9, so an input of 10 or more is rejected with the range message 1～9.
			if (count == int.MinValue || count >= 10)
			{
				AddLog(string.Format(ErrorLogFormat, 1, 9));
				return;
			}
			
			Api.Requester.Send(new DebugGetAllSkillCardsRequest { Count = count },
				(DebugGetAllSkillCardsResponse res) =>
				{
					AddLog("送信が完了しました！");
				},
				(RpcErrorException err)=> {
					AddLog("カードの所有枚数上限を超えました。");
				});
			
			SetLog(string.Format("{0} => ", count));
		}
		
		private void ChangeCardsLevel(string param)
		{
			int level = ToInt(param);
			
			Api.Requester.Send(new DebugChangeSkillCardsLevelRequest { Level = level },
				(DebugChangeSkillCardsLevelResponse res) =>
				{
					AddLog("送信が完了しました！");
				});
			
			SetLog(string.Format("{0} => ", level));
		}
		
		private void SetLimitBreakMaterial(string param)
		{
			string[] parseList = param.Split(separator);
			// Wraps the single ID in a one-element array, so the single-material and all-materials
			// commands share the same validation and request building.
			SendSetLimitBreakMaterial(new [] { parseList[0] }, parseList[1]);
		}
		
		private void SetLimitBreakAllMaterial(string param)
		{
			// Takes the IDs from every entry in LimitBreakMaterialSettings; the Select is lazy and
			// is enumerated only in SendSetLimitBreakMaterial, after the count has passed
			// validation.
			IEnumerable<string> ids = Locator.Instance.Strengthening.LimitBreakMaterialSettings.Select(x => x.id);
			SendSetLimitBreakMaterial(ids, param);
		}
		
		private void SendSetLimitBreakMaterial(IEnumerable<string> ids, string param)
		{
			int count = ToUint(param);
			
			if (count == int.MinValue || count > Locator.Instance.General.ItemLimitSetting.CharacterLimitBreakingMaterial)
			{
				AddLog(string.Format(ErrorLogFormat, 1, Locator.Instance.General.ItemLimitSetting.CharacterLimitBreakingMaterial));
				return;
			}
			
			// Builds one LimitBreakingMaterial per ID, each with the same count.
			List<LimitBreakingMaterial> list = ids.Select(x => new LimitBreakingMaterial { Id=x, Count=count }).ToList();
			
			Api.Requester.Send(new DebugChangeLimitBreakingMaterialsRequest { Materials = list },
				(DebugChangeLimitBreakingMaterialsResponse res) =>
				{
					AddLog("送信が完了しました！");
					
					var player = Player.Instance;
					player.BagInformation.Update();
				});
		}
		
		private void ChangeIterationCountOfQuest(string param)
		{
			string[] parseList = param.Split(separator);
			
			string questId = parseList[0];
			int iterationCount = ToInt(parseList[1]);
			
			if (iterationCount == int.MinValue)
			{
				return;
			}
			
			Api.Requester.Send(new DebugChangeIterationCountOfQuestRequest {
				QuestId = questId,
				Count = iterationCount
			},
				(DebugChangeIterationCountOfQuestResponse res) =>
				{
					AddLog("送信が完了しました！");
					
					var player = Player.Instance;
					// Reloads quest progress after the server has changed it, and AddTo ties the
					// subscription to this GameObject so that it is disposed when the object is
					// destroyed.
					player.QuestProgress.Update()
						.Subscribe()
						.AddTo(gameObject);
				});
			
			SetLog(string.Format("{0} {1} => ", questId, iterationCount));
		}
		
		private void FinishQuestByChapterId(string param)
		{
			// The chapter ID is sent exactly as typed, with no parsing or range check.
			string chapterId = param;
			
			Api.Requester.Send(new DebugFinishQuestByChapterIdRequest {
				ChapterId = chapterId
			},
				(DebugFinishQuestByChapterIdResponse res) =>
				{
					AddLog("送信が完了しました！");
					
					var player = Player.Instance;
					// The same progress refresh as in ChangeIterationCountOfQuest.
					player.QuestProgress.Update()
						.Subscribe()
						.AddTo(gameObject);
				});
			
			SetLog(string.Format("{0} => ", chapterId));
		}
	}
}
