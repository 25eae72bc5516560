/*
 * Drives the gasha screen: it fetches the gasha list, loads every gasha's pickup skill cards, and
 * fills the header banner, which reports the selected gasha back to fill the pickup cards, cast
 * buttons and percent-provided link. A cast goes through a confirm dialog and a currency check
 * before the server call. On success, the gasha list and bag are refreshed, characters whose
 * pieces allow it are released, and card assets and voices are loaded. The direction window then
 * plays, followed by the result window. Shared fields keep the chosen gasha and button for the
 * retry button, and count outstanding release requests. Session errors are set to be ignored from
 * the refreshed result until the result window closes, another cast starts, or this window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Asset;
using Galvezo.Network.LobbyServer;
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Gasha
{
	public class GashaMainWindow : Window
	{
		[SerializeField] GashaHeaderBannerView headerBannerView;
		[SerializeField] GashaPickUpCardView pickUpCardView;
		[SerializeField] GashaButtonView gashaButtonView;
		[SerializeField] Button legalIndicationButton;
		[SerializeField] Button percentProvidedButton;

		/// <summary>
		/// Created fresh on each open and refilled from every gasha list response; banner, button,
		/// dialog, direction and result data are all read from it.
		/// </summary>
		GashaDatabase gashaDatabase;

		string selectedGashaId;
		/// <summary>
		/// Stays -1 until the first cast; CastGasha stores the pressed button's gashaId and
		/// buttonIndex so the result window can offer a retry of the same button.
		/// </summary>
		int selectedButtonIndex = -1;
		/// <summary>
		/// Batch size of release requests and how many have answered, success or failure;
		/// CharacterReleaseProcess resets both together.
		/// </summary>
		int numberOfReleaseRequest;
		int releaseRequestCounter;

		/// <summary>
		/// Ids of characters whose release succeeded in the current batch; cleared on each
		/// refreshed result, handed on through onComplete, and read again by PlayDirection.
		/// </summary>
		List<string> releasedCharacterIds = new List<string>();

		GashaResultWindow resultWindow;

		public override void OnOpen()
		{
			gashaDatabase = new GashaDatabase();

			Api.Requester.Send(new GetGashasRequest(), response =>
			{
				var cardIds = response.response.Gashas
					.SelectMany(x => x.PickupSkillCardIds);

				// Pickup cards of all gashas are registered and loaded before the data is stored
				// and the banners are built, so their settings are loaded before a gasha can be
				// selected and its pickup cards shown.
				Locator.Instance.SettingLoader.RegisterSkillCard(cardIds)
					.StartLoadAsync()
					.Subscribe(_ =>
					{
						gashaDatabase.SetGashaData(response.response.Gashas);

						headerBannerView.SetUp
						(
							gashaDatabase.GetDisplayGashas(),
							OnChangeSelectedGasha,
							OnPressedBanner
						);
					})
					.AddTo(gameObject);
			}, isDisplayUnconnectedDialog: true);

			legalIndicationButton.onClick.AddListener(() =>
			{
				var webViewWindow = Controller.Instance.ShowWebViewWindow();
				webViewWindow.LoadURL(UI.WebView.UrlType.Tokusyo);
			});
		}

		/// <summary>
		/// 選択されたガシャを設定する。
		/// </summary>
		/// <param name="selectedGasha"></param>
		void OnChangeSelectedGasha(Network.Rpc.Gasha selectedGasha)
		{
			pickUpCardView.SetUp(selectedGasha.PickupSkillCardIds, selectedCardId => OpenSkillCardDetail(selectedCardId, true));

			gashaButtonView.SetUp
			(
				gashaDatabase.GetGashaButtonDataList(selectedGasha),
				OnPressedCastGashaButton
			);

			// Cleared first because this runs on every selection; without it, listeners for
			// earlier gashas would also fire and open extra web views.
			percentProvidedButton.onClick.RemoveAllListeners();
			percentProvidedButton.onClick.AddListener(() =>
			{
				var webViewWindow = Controller.Instance.ShowWebViewWindow();
				var url = Locator.Instance.General.GashaUrl;
				// Forces exactly one trailing slash before the id: a base of rates and an id of
				// AB1 give rates/ab1/, and a base of rates/ gives the same.
				url = url.EndsWith("/") ? url : url + "/";
				webViewWindow.SetUrl($"{url}{selectedGasha.Id.ToLower()}/");
			});
		}

		/// <summary>
		/// バナークリックのイベントを生成する。
		/// </summary>
		/// <param name="data"></param>
		void OnPressedBanner(Network.Rpc.Gasha data)
		{
			// The banner's link id is used directly as the URL, unlike the percent-provided link,
			// which is built from the base URL.
			var webViewWindow = Controller.Instance.ShowWebViewWindow();
			webViewWindow.SetUrl(data.BannerLinkId);
		}

		/// <summary>
		/// ガシャ実行時の結果を受け取った際に行う。
		/// </summary>
		/// <param name="responseData"></param>
		void OnReceiveGashaResult(CastGashaResponseData responseData)
		{
			// ガシャデータ更新
			Api.Requester.Send(new GetGashasRequest(), response =>
			{
				// 所持情報を再取得。
				Models.Player.Player.Instance.BagInformation.Update();

				// ガシャ時点のpickup情報を保存
				gashaDatabase.SetGashaData(response.response.Gashas);

				// Cleared before the release check so ids from an earlier cast cannot carry into
				// this result.
				releasedCharacterIds.Clear();
				if (gashaDatabase.GetAllObtainedPieces(responseData).Count > 0)
				{
					// 取得したキャラの解放チェック
					ObtainedPiecesCheckProcess(responseData, releasedIds => ProcessingAfterCastGasha(responseData, releasedIds));
				}
				else
				{
					// 解放対象のキャラがいない場合は、引数に空のリストを渡して処理を進める。
					ProcessingAfterCastGasha(responseData, new List<string>());
				}

				// 演出中はエラーを一時的に無視する
				Session.Instance.SetErrorIgnore(true);
			}, isDisplayUnconnectedDialog: true);
		}

		/// <summary>
		/// Called once per release response, and failures still count: a batch of three with one
		/// failure completes on the third answer with two ids. Only the answer that brings the
		/// counter up to the batch size calls onComplete.
		/// </summary>
		void OnRecieveReleaseCharacter(bool success, string characterId, Action onComplete)
		{
			if (success) releasedCharacterIds.Add(characterId);

			if (++releaseRequestCounter >= numberOfReleaseRequest)
				onComplete();
		}


		void OnCloseRequestByGashaResult()
		{ 
			resultWindow.CloseWindow();

			headerBannerView.SetUp
			(
				gashaDatabase.GetDisplayGashas(),
				OnChangeSelectedGasha,
				OnPressedBanner
			);

			// 演出が終わったらエラーの無視を解除する
			Session.Instance.SetErrorIgnore(false);
		}		

		/// <summary>
		/// ガシャボタン押下時のイベントを生成する。
		/// </summary>
		/// <param name="pressedButton"></param>
		void OnPressedCastGashaButton(GashaButtonData pressedButton)
		{
			// Turns off error suppression left on by a previous result, since this is also the
			// retry handler given to the result window.
			Session.Instance.SetErrorIgnore(false);
			var castDialogData = gashaDatabase.GetCastDialogData(pressedButton);

			var castDialog = Controller.Instance
				.AddWindow<GashaCastDialog>(WindowType.GashaCastDialog,Layer.FrontBack,true);
			
			castDialog.Setup(castDialogData, () =>
			{
				var requiredCurrency = new GashaCurrency
				{
					Type = pressedButton.currencyType,
					Id = pressedButton.currencyId,
					Count = pressedButton.price
				};
				// Checked only after the user confirms the dialog; on a shortage, guidance is
				// shown and no cast request is sent.
				if (!gashaDatabase.CheckThatHaveEnough(requiredCurrency))
				{
					CurrencyShortageProcess(requiredCurrency);
					return;
				}
				
				CastGasha(pressedButton, x => OnReceiveGashaResult(x));
			});
		}

		/// <summary>
		/// 通貨不足時に、適切な案内の表示を行う。
		/// </summary>
		/// <param name="requiredCurrency"></param>
		void CurrencyShortageProcess(GashaCurrency requiredCurrency)
		{
			// The two listed types get a fixed message; any other currency gets a formatted
			// message with its type and its current stock from the database.
			if (requiredCurrency.Type == "Gストーン" ||
				requiredCurrency.Type == "Gストーン【有償】")
			{
				Controller.Instance.ShowTextDialog(Layer.Front,new MessageId("Msg_Gasha_0140"));
			}
			else
			{
				var textBase = Locator.Instance.Message
					.GetOrDefault(new MessageId("Msg_Gasha_0160"));
				var text = string.Format(textBase,requiredCurrency.Type,gashaDatabase.GetCurrencyStock
				(
					requiredCurrency.Type,
					requiredCurrency.Id
				));

				Controller.Instance.ShowTextDialog(Layer.Front, text);
			}
		}

		/// <summary>
		/// ガシャ実行後の一連の処理(実質的な結果画面)。
		/// </summary>
		/// <param name="gashaResult"></param>
		/// <param name="releasedCharacterIds"></param>
		void ProcessingAfterCastGasha(CastGashaResponseData gashaResult, List<string> releasedCharacterIds)
		{
			// The darken overlay stays while card settings, card icon materials and released
			// characters' voices load in sequence. It is popped on success and on error, but the
			// direction only plays on success.
			Darken.Instance.Push();
			// Entries with a null Result are skipped so only actual cards are loaded.
			IEnumerable<string> cardIds = gashaResult.Results.Where(x => x.Result != null).Select(x => x.Result.Id);

			Locator.Instance.SettingLoader.RegisterSkillCard(cardIds)
				.StartLoadAsync()
				.ContinueWith(_ =>
				{
					IEnumerable<IconID> iconIDs = cardIds
						.Select(id => Locator.Instance.SkillCard.GetOrDefault(new SkillCardId(id)).icon);
					return SkillCardMaterialLoader.LoadMaterialsAsync(iconIDs);
				})
				.ContinueWith(_ =>
				{
					// Voices are loaded under the CharacterStrength purpose, which OnClose
					// releases.
					return SoundLoader.LoadCharacterVoice
					(
						releasedCharacterIds
							.Select(x => new CharacterMasterId(x)),
						SoundPurpose.CharacterStrength
					);
				})
				.Subscribe(_ =>
				{
					Darken.Instance.Pop();
					PlayDirection(gashaResult);
				}, ex => Darken.Instance.Pop())
				.AddTo(gameObject);
		}

		/// <summary>
		/// ガシャ実行の演出を再生する。
		/// </summary>
		/// <param name="castResult"></param>
		void PlayDirection(CastGashaResponseData castResult)
		{
			// 生成済みの結果画面は取り除いておく
			if (resultWindow)
				resultWindow.CloseWindow();

			var window = Controller.Instance
				.AddWindow<GashaDirectionWindow>(WindowType.GashaDirectionWindow, Layer.FrontBack,false);

			// When the direction ends, the result window reads the field releasedCharacterIds and
			// the stored gasha and button, so its retry button repeats the last cast through
			// OnPressedCastGashaButton.
			window.Play(gashaDatabase.GetDirectionData(castResult), () =>
			{
				// 演出直後に結果画面を挿入する。
				resultWindow = Controller.Instance
					.AddWindow<GashaResultWindow>(WindowType.GashaResultWindow, Layer.Back,false);

				resultWindow.SetUp
				(
					gashaDatabase.GetAllObtainedCards(castResult),
					gashaDatabase.GetAllObtainedPieces(castResult),
					castResult.BonusResults,
					castResult.IncludedPostSentItem,
					gashaDatabase.GetCharacterReleaseDirectionData(releasedCharacterIds),
					gashaDatabase.GetRetryGashaButtonData(selectedGashaId, selectedButtonIndex),
					releasedCharacterIds,
					OnCloseRequestByGashaResult,
					OnPressedCastGashaButton,
					selectedSkillCardId => OpenSkillCardDetail(selectedSkillCardId, false)
				);
			});
		}

		/// <summary>
		/// 断片所持上、キャラの解放が必要か問い合わせ、解放する。
		/// </summary>
		/// <param name="gashaResult"></param>
		/// <param name="onComplete"></param>
		void ObtainedPiecesCheckProcess(CastGashaResponseData gashaResult, Action<List<string>> onComplete)
		{
			var request = new GetCharacterPiecesRequest();
			Api.Requester.Send(request, result =>
			{
				// 取得済み対象
				var obtainedIds = gashaDatabase.GetAllObtainedPieces(gashaResult)
					.Select(x => x.Id)
					.ToList();
				// 解放対象
				List<string> releasePieces = gashaDatabase.GetReleasePieceIds(result, obtainedIds);
				if (releasePieces.Count > 0)
					CharacterReleaseProcess(releasePieces,releasedIds => onComplete(releasedIds));
				else
					onComplete(new List<string>());
			}, isDisplayUnconnectedDialog: true);
		}

		/// <summary>
		/// キャラの解放実行。
		/// </summary>
		/// <param name="releaseCharacrerIds"></param>
		/// <param name="onComplete"></param>
		void CharacterReleaseProcess(List<String> releaseCharacrerIds,Action<List<string>> onComplete)
		{
			// Counter and target are reset per batch; every request reports through
			// OnRecieveReleaseCharacter, and only the last answer calls onComplete with the shared
			// releasedCharacterIds list.
			numberOfReleaseRequest = releaseCharacrerIds.Count;
			releaseRequestCounter = 0;

			foreach (var characterId in releaseCharacrerIds)
			{
				var request = new ReleaseCharacterRequest { CharacterId = characterId };
				Api.Requester.Send(request, x => OnRecieveReleaseCharacter(true, x.response.Character.MasterId,() => onComplete(releasedCharacterIds)),
					(x) => OnRecieveReleaseCharacter(false,null, () => onComplete(releasedCharacterIds)), isDisplayUnconnectedDialog: true);
			}
		}

		/// <summary>
		/// ガシャを実行し、レスポンスに応じて指示を行う。
		/// </summary>
		/// <param name="gashaButtanData"></param>
		/// <param name="onRecieveResponse"></param>
		void CastGasha(GashaButtonData gashaButtanData, Action<CastGashaResponseData> onRecieveResponse)
		{
			// Stored before sending so PlayDirection can build the retry button for this exact
			// gasha and button.
			selectedGashaId = gashaButtanData.gashaId;
			selectedButtonIndex = gashaButtanData.buttonIndex;

			var request = new CastGashaRequest
			{
				Id = gashaButtanData.gashaId,
				Currency = new GashaCurrency
				{
					Type = gashaButtanData.currencyType,
					Id = gashaButtanData.currencyId,
					Count = gashaButtanData.price
				},
				DailyOnceOnly = gashaButtanData.isDailyOnceOnly,
				TotalCastCount = gashaButtanData.castCount,
				SpecialLotCount = gashaButtanData.specialLotCount
			};
			// A success passes the response on to the caller; a failure goes to
			// OnRecieveCastGashaError.
			Api.Requester.Send(request, x => onRecieveResponse(x.response), OnRecieveCastGashaError, isDisplayUnconnectedDialog: true);
		}

		/// <summary>
		/// ガシャ実行時の通信失敗を受け取った際に処理を行う。
		/// </summary>
		/// <param name="expection"></param>
		void OnRecieveCastGashaError(RpcErrorException expection)
		{
			// Only these two codes are handled, and both close this window after the dialog and
			// add a new main window, which fetches the gasha list again. Other codes get no
			// handling here.
			switch (expection.Response.Content.Code)
			{
				case "invalid":
					Controller.Instance.ShowTextErrorDialog(new MessageId("Msg_Gasha_0170"),() =>
					{
						CloseWindow();
						Controller.Instance.AddWindow(WindowType.GashaMainWindow, Layer.Back,false);
					});
					break;
				case "disabled_gasha":
					Controller.Instance.ShowTextErrorDialog(new MessageId("Msg_Gasha_0260"), () =>
					{
						CloseWindow();
						Controller.Instance.AddWindow(WindowType.GashaMainWindow, Layer.Back, false);
					});
					break;
			}
		}

		void OpenSkillCardDetail(string selectedSkillCardId,bool isFinalStatus)
		{
			Controller.Instance
				.OpenSkillCardDetailWindow(new SkillCardId(selectedSkillCardId), isFinalStatus);
		}

		public override void OnClose()
		{
			// Session may already be gone while closing; otherwise error suppression is turned off
			// so it does not stay on after this window.
			if(Session.Instance != null)
				Session.Instance.SetErrorIgnore(false);

			// Frees the voices loaded for released characters.
			SoundLoader.ReleasePurpose(SoundPurpose.CharacterStrength);

			Destroy(gameObject);
			base.OnClose();
		}

		public override bool OnBackKey()
		{
			return true;
		}
	}
}
