/*
 * Holds the gasha list received from the server and, together with the player's bag, turns it into
 * data for the gasha UI: button data, cast-dialog data, lists of obtained cards and pieces, and
 * direction data for the card and character-release sequences. SetGashaData must run before
 * GetDisplayGashas or GetRetryGashaButtonData, because both read the stored list. Currency types
 * are matched against the same four string literals used in GashaButton and GashaCastDialog, so a
 * new currency has to be added in all three places.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Models;
using Galvezo.Models.Player;
using Galvezo.Network.Rpc;
using Galvezo.UI.Gasha;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UnityEngine;

namespace Galvezo.UI.Gasha
{
	using Player = Galvezo.Models.Player.Player;
	using Gasha = Galvezo.Network.Rpc.Gasha;
	/// <summary>
	/// ガシャでランチャーに渡すデータ列
	/// </summary>
	public class GashaDirectionData
	{
		/// <summary>
		/// Rarity that decides the door effect; GetDirectionData sets it from the best card, and it
		/// may be lowered when that card is SSR.
		/// </summary>
		public SkillCardRarity openDoorDirectionGrade;
		public List<GashaDirectionItem> items;
	}

	public class GashaDirectionItem
	{
		public string cardId;
		public SkillCardRarity cardRarity;
		public string pieceId;
		public int pieceCount;
	}

	public class CharacterReleaseDirectionData
	{
		public List<CharacterReleaseItem> items;
	}

	public class CharacterReleaseItem
	{
		public string characterId;
		public string characterName;
		public IconID characterIcon;
		public CharacterRarity characterRarity;
	}

	/// <summary>
	/// ガシャボタンで使用するデータ列
	/// </summary>
	public class GashaButtonData
	{
		/// <summary>
		/// Chooses the popup message prefix in GashaButton; Unknown marks retry buttons, which show
		/// no popup.
		/// </summary>
		public GashaButtonType buttonType;
		/// <summary>
		/// リトライボタンの場合に使う idx
		/// </summary>
		public int buttonIndex;
		/// <summary>
		/// ガシャのマスター ID
		/// </summary>
		public string gashaId;
		/// <summary>
		/// 要素としての 1 日 1 回引くかフラグ
		/// </summary>
		public bool isDailyOnceOnly;
		/// <summary>
		/// 消費リソースタイプ
		/// </summary>
		public string currencyType;
		/// <summary>
		/// 消費リソース ID
		/// </summary>
		public string currencyId;
		/// <summary>
		/// 消費量
		/// </summary>
		public int price;
		/// <summary>
		/// 引く回数
		/// </summary>
		public int castCount;
		/// <summary>
		/// 残りの引ける回数
		/// 一日一回限定のガシャで 0 を入れることで、すでに引けない状態の表示になる
		/// </summary>
		public int? remainingCount = 0;
		/// <summary>
		/// 確定枠の引数
		/// </summary>
		public int specialLotCount;
		/// <summary>
		/// ボタンのクリック不可フラグ
		/// </summary>
		public bool isDisable = false;
	}

	/// <summary>
	/// Snapshot of a button's cost plus the player's current stock, built by GetCastDialogData for
	/// GashaCastDialog.Setup.
	/// </summary>
	public class CastDialogData
	{
		public string useCurrencyType;
		public string currencyId;
		public int price;
		public int castCount;
		public int myStock;
		public int? remainingCount = 0;
	}

	public class GashaDatabase
	{
		List<Gasha> gashas;

		public void SetGashaData(List<Gasha> gashas)
		{
			this.gashas = gashas;
		}

		/// <summary>
		/// 所持数のチェック
		/// </summary>
		public bool CheckThatHaveEnough(GashaCurrency currencyData)
		{
			// A missing currency counts as not affordable, which keeps the main currency in
			// GetGashaButtonData when no sub currency is defined.
			if(currencyData == null)
			{
				return false;
			}
			return GetCurrencyStock(currencyData.Type, currencyData.Id) >= currencyData.Count;
		}

		public int GetCurrencyStock(string currencyType,string currencyId)
		{
			var bag = Player.Instance.BagInformation;
			switch(currencyType)
			{
				case "Gストーン":
					// The plain stone type reads the total stone count, while the paid type reads
					// only the paid part.
					return bag.GStone.Total.Value;
				case "Gストーン【有償】":
					return bag.GStone.Paid;
				case "ジェニー":
					return bag.Gold.Value;
				case "チケット":
					// Ticket and unknown types report zero, so CheckThatHaveEnough passes for them
					// only when the required count is zero or less.
					return 0;
				default:
					return 0;
			}
		}

		public List<string> GetReleasePieceIds(GetCharacterPiecesResponse characterPiecesResponse, List<string> obtainedPieceIds)
		{
			// リリース可能なキャラかチェックするために解放に必要なかけらの数を取得
			var releaseLevel = Singleton<Locator>.Instance.Awaken.GetOrDefault(0).needPieceNum;

			// Example: with needPieceNum 10, an unreleased piece held 10 times and obtained in
			// this cast is returned; a piece held 9 times, or one already released, is not.
			var result = characterPiecesResponse.response.CharacterPieces.Where(
				x =>
				!x.IsReleased && // リリースされていない
				!(x.Count < releaseLevel) // 覚醒値が 1 以上である
			).Where(x => obtainedPieceIds.Contains(x.Id)) // ガシャで獲得したデータ
			.Select(x => x.Id)
			.ToList();

			return result;
		}

		public List<Reward> GetAllObtainedCards(CastGashaResponseData gashaResult)
		{
			if(gashaResult == null)
			{
				return null;
			}

			// Results without a card are skipped, so the list can be shorter than the number of
			// casts.
			var result = gashaResult.Results.Where(
				x => x.Result != null // カードが取得できている
			)
			.Select(x => x.Result)
			.ToList();

			return result;
		}

		public List<Reward> GetAllObtainedPieces(CastGashaResponseData gashaResult)
		{
			if(gashaResult == null)
			{
				return null;
			}

			// Per-cast pieces come first, in cast order, followed by the bonus pieces.
			var result = gashaResult.Results.Select(x => x.PieceResult) // いつもくるかけら
				.Concat(gashaResult.BonusResults) // ボーナスで来たかけら
				.Where(x => x != null) //かけらのデータがあるものだけ
				.ToList();
			return  result;
		}

		public List<Gasha> GetDisplayGashas()
		{
			// A null limit means unlimited; a limit of 0 hides the gasha.
			var result =  gashas.Where(x => x.CastLimitCount == null || 0 < x.CastLimitCount).ToList();

			return result;
		}

		public GashaDirectionData GetDirectionData(CastGashaResponseData gashaResult)
		{
			if(gashaResult == null)
			{
				return null;
			}

			GashaDirectionData result = new GashaDirectionData();
			result.items = new List<GashaDirectionItem>();
			foreach (var item in gashaResult.Results)
			{
				GashaDirectionItem directinItem = new GashaDirectionItem();
				directinItem.cardId = item.Result != null ? item.Result.Id : null;
				// A result without a card gets the enum's default rarity.
				directinItem.cardRarity = item.Result != null ? Locator.Instance.SkillCard.GetOrDefault(new SkillCardId(item.Result.Id)).rarity : default(SkillCardRarity);
				directinItem.pieceId = item.PieceResult != null ? item.PieceResult.Id : null;
				directinItem.pieceCount = item.PieceResult != null ? item.PieceResult.Count : 0;

				result.items.Add(directinItem);
			}

			// すでに最大レアがきまっている場合があるので、キーになるレアは情報を再計算
			var openDoorGrade = result.items.Max(x => x.cardRarity);
			result.openDoorDirectionGrade = openDoorGrade;

			// SSR 入っていたら確率で昇格
			if(openDoorGrade == SkillCardRarity.SSR)
			{
				// Range(0, 100) gives an integer from 0 to 99: 0–4 (5 in 100) turns the door to R,
				// 5–19 (15 in 100) turns it to SR, and 20–99 (80 in 100) keeps SSR. Only the door
				// effect changes, not the cards obtained.
				var prob = UnityEngine.Random.Range(0, 100);
				// ~5% で R
				if(prob < 5)
				{
					result.openDoorDirectionGrade = SkillCardRarity.R;
				}
				// ~20% で SR
				else if(prob < 5 + 15)
				{
					result.openDoorDirectionGrade = SkillCardRarity.SR;
				}
			}
			return result;
		}

		public List<GashaButtonData> GetGashaButtonDataList(Gasha gashaData)
		{
			var result = new List<GashaButtonData>();

			var buttonTypeList = new GashaButtonType[]
			{
				GashaButtonType.UsualButtonFirst,
				GashaButtonType.UsualButtonSecond
			};
			// Non-daily buttons take UsualButtonFirst and then UsualButtonSecond in order, so at
			// most two non-daily buttons fit, and daily-only buttons use no slot; for example,
			// daily, normal, normal gives DailyOnceOnly, First, Second.
			var useConstIdx = 0;
			for (int i = 0; i < gashaData.Buttons.Count; i++)
			{
				var buttonData = gashaData.Buttons[i];	
				var buttonType = GashaButtonType.DailyOnceOnly;
				if(!buttonData.DailyOnceOnly)
				{
					buttonType = buttonTypeList[useConstIdx++];
				}
				// i is the button's position in gashaData.Buttons, which GetRetryGashaButtonData
				// later uses to find the same button.
				var gashaButtonData = GetGashaButtonData(gashaData, buttonData, buttonType, i);
				result.Add(gashaButtonData);
			}
			return result;
		}

		public GashaButtonData GetRetryGashaButtonData(string gashaId, int buttonIndex)
		{
			// First throws if no gasha has this id; the Unknown button type keeps the retry button
			// free of a popup.
			var gashaData = gashas.First(x => x.Id == gashaId);
			var buttonData = gashaData.Buttons[buttonIndex];
			var gashaButtonData = GetGashaButtonData(gashaData, buttonData, GashaButtonType.Unknown, buttonIndex);
			return gashaButtonData;
		}

		public CastDialogData GetCastDialogData(GashaButtonData gashaButtonData)
		{
			var result = new CastDialogData();
			result.useCurrencyType = gashaButtonData.currencyType;
			result.currencyId = gashaButtonData.currencyId;
			result.price = gashaButtonData.price;
			result.castCount = gashaButtonData.castCount;
			result.remainingCount = gashaButtonData.remainingCount;
			// Stock is read at call time, so it reflects the bag at the moment the dialog data is
			// built.
			result.myStock = GetCurrencyStock(result.useCurrencyType, result.currencyId);
			return result;
		}

		public CharacterReleaseDirectionData GetCharacterReleaseDirectionData(List<string> releasedCharacterIds)
		{
			var result = new CharacterReleaseDirectionData();
			result.items = new List<CharacterReleaseItem>();
			foreach (var characterId in releasedCharacterIds)
			{
				var item = new CharacterReleaseItem();
				// The name comes from the message table by character id, while the icon and rarity
				// come from the character master.
				var character = Singleton<Locator>.Instance.Character.GetOrDefaultMaster(characterId);
				item.characterId = characterId;
				item.characterName = Singleton<Locator>.Instance.Message.GetNameOrDefault(characterId);
				item.characterIcon = character.iconId;
				item.characterRarity = character.rarity;

				result.items.Add(item);
			}
			return result;
		}

		GashaButtonData GetGashaButtonData(Gasha gashaData, Network.Rpc.GashaButton buttonData, GashaButtonType buttonType,int buttonIndex)
		{
			var result = new GashaButtonData();
			result.buttonIndex = buttonIndex;
			result.buttonType = buttonType;
			result.gashaId = gashaData.Id;
			result.isDailyOnceOnly = buttonData.DailyOnceOnly;
			result.currencyType = buttonData.MainCurrency.Type;
			result.currencyId = buttonData.MainCurrency.Id;
			result.price = buttonData.MainCurrency.Count;

			// サブ通貨が使える場合、そこからデータを生成
			if(CheckThatHaveEnough(buttonData.SubCurrency))
			{
				result.currencyType = buttonData.SubCurrency.Type;
				result.currencyId = buttonData.SubCurrency.Id;
				result.price = buttonData.SubCurrency.Count;
			}

			result.castCount = buttonData.TotalCastCount;

			// 残りを引ける回数と今から引く回数から、実際に引ける回数を計算
			result.remainingCount = gashaData.CastLimitCount == null ? null : gashaData.CastLimitCount / buttonData.TotalCastCount;

			result.specialLotCount = buttonData.SpecialLotCount;

			// The button is disabled when no full press remains or when the server marks it as not
			// castable.
			result.isDisable = result.remainingCount.HasValue ? result.remainingCount.Value == 0 : false;
			result.isDisable |= !buttonData.Castable;
			return result;
		}


	}

}
