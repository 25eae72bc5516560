/*
 * Runs a two-step skill card strengthening screen: the player picks a base card, then picks up to
 * 12 material cards and submits them to the server. The owned cards come from GetSkillCardsRequest
 * and are kept in skillCardList, while CardStrengthener holds the chosen base and materials. Each
 * change of mode or selection rebuilds the per-icon flags through UpdateIconParameter, and
 * ChangeState decides which cards the list hides. After a successful strengthen, two assets are
 * loaded and SkillCardDirection plays the result. The local list is then rebuilt from the
 * response, and UpdateLocalState decides whether the same base card stays selected.
 */
using System.Collections.Generic;
using System.Linq;
using Galvezo.Api;
using Galvezo.Asset;
using Galvezo.Asset.AssetBundle;
using Galvezo.Network.LobbyServer;
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using SolteRex;

namespace Galvezo.UI.Strengthening.SkillCard {
	public class CardStrengtheningWindow : Window {
		[SerializeField]
		private SkillCardStatusView statusView;

		[SerializeField]
		private StrengtheningCardList cardList;

		[SerializeField]
		private SyncText possessionCountText;

		[SerializeField]
		private Button backButton;

		[SerializeField]
		private Button nextButton;

		[SerializeField]
		private Button determButton;

		[SerializeField]
		private GameObject materialSelectLabel;

		[SerializeField]
		private GameObject campaignTelop;

		/// <summary>
		/// Filled in the GetSkillCardsRequest callback and replaced after each strengthen; the list
		/// UI is first initialized inside that callback, so id lookups from taps run against a
		/// filled list.
		/// </summary>
		private List<Network.Rpc.SkillCard> skillCardList;

		/// <summary>
		/// Holds BaseSelect, the first enum member, until ChangeState first runs.
		/// </summary>
		private SelectMode currentSelectMode;

		private CardStrengthener strengthener = new CardStrengthener();

		private static readonly MessageId possessionCountTextFormat = new MessageId("Msg_Str_0370");

		/// <summary>
		/// Upper bound on selected materials; SelectMaterial refuses additions at this count but
		/// still lets a selected card be removed.
		/// </summary>
		private const int MaterialSelectLimit = 12;

		/// <summary>
		/// Top skill level; a card is treated as fully maxed only when both its card level is at
		/// its classification limit and its skill level is at this value.
		/// </summary>
		private const int MaxCardSkillLevel = 5;

		public override void OnOpen() {
			// ステータスキャラカードをタップすると、「戻る」処理になる
			statusView.OnSelectCard += OnSelectBackButton;
			// ステータス基準キャラカードを長押しすると、詳細を表示する
			statusView.OnLongTapCard += OnLongTapBaseCard;

			// 「戻る」ボタンをタップすると、「戻る」処理になる
			backButton.onClick.AddListener(OnSelectBackButton);

			// 「次へ」ボタン
			nextButton.onClick.AddListener(OnSelectNextButton);

			// 「決定」ボタン
			determButton.onClick.AddListener(OnSynthesis);

			// The banner shows whenever the campaign rate for now differs from 1.
			campaignTelop.gameObject.SetActive(IsDuringProbabilityCampaign());

			// Starts with no base, which leaves the Next button non-interactable until a base is
			// tapped.
			SelectBaseCard(null);

			Requester.Send(new GetSkillCardsRequest(),
				(y) => {
					skillCardList = y.response.SkillCards;
					var skillIds = skillCardList.Select((card) => card.MasterSkillCardId);
					// Settings for every owned card are loaded before the list is built, because
					// the exclusion rules and icon flags read each card's master setting.
					Singleton<Locator>.Instance.SettingLoader.RegisterSkillCard(skillIds)
						.StartLoadAsync()
						.Subscribe(_ => {
							cardList.Initilized(skillCardList, OnSelectListSceneCard, OnLongTapSceneCard);
							UpdatePossessionCount();
							UpdateIconParameter();
							// Must follow cardList.Initilized, since ChangeState filters
							// skillCardList and writes into the list's parameters.
							ChangeState(SelectMode.BaseSelect);
						}).AddTo(gameObject);
				}
			);

			// Each add or remove of a material refreshes the previewed exp and skill level-up
			// chance and the icon numbering; the Decide button is enabled only when at least one
			// material is selected.
			strengthener.Materials.ObserveCountChanged().Subscribe((count) => {
				statusView.UpdateBaseStatus(
					strengthener.CalcTotalObtainExp(),
					strengthener.CountTotalSkillLevelUpChance()
				);
				UpdateIconParameter();
				determButton.interactable = count != 0;
			}).AddTo(gameObject);
		}

		public override void OnClose() {
			// Only the statusView events are detached here; the Rx subscriptions end with the game
			// object through AddTo.
			statusView.OnSelectCard -= OnSelectBackButton;
			statusView.OnLongTapCard -= OnLongTapBaseCard;

			base.OnClose();
		}

		public override bool OnBackKey() {
			// The back key is consumed and does nothing on this screen.
			return true;
		}

		private void UpdatePossessionCount() {
			var count = cardList.ParamList.Count;
			var limit = Singleton<Locator>.Instance.General.ItemLimitSetting.SkillCard;
			possessionCountText.SyncFormat(possessionCountTextFormat, count, limit);
		}

		/// <summary>
		/// カード（一覧上）が選択された時の処理。ベースカードでもマテリアルでも
		/// </summary>
		private void OnSelectListSceneCard(string id) {
			// An id with no match gives null, which is passed on as is.
			var card = skillCardList.FirstOrDefault((x) => x.Id == id);

			if (currentSelectMode == SelectMode.BaseSelect) {
				SelectBaseCard(card);
			} else if (currentSelectMode == SelectMode.MaterialSelect) {
				SelectMaterial(card);
			}
		}

		private void SelectBaseCard(Network.Rpc.SkillCard card) {
			strengthener.SetBase(card);
			statusView.UpdateBaseCard(card);
			UpdateIconParameter();

			nextButton.interactable = strengthener.IsBaseSelected;
		}

		private void SelectMaterial(Network.Rpc.SkillCard card) {
			// The toggle-off check comes before the limit check, so with 12 materials selected a
			// selected card can still be removed while any other card is ignored.
			if (strengthener.ContainsMaterial(card)) {
				// すでに素材に選択されているカードは、外す。
				strengthener.SelectMaterial(card);
				return;
			}

			if (strengthener.Materials.Count >= MaterialSelectLimit) {
				// 素材は上限枚数まで
				return;
			}

			// Unequipped cards are added at once; an equipped card is added only after the player
			// confirms in a dialog.
			if (!card.Equipped) {
				strengthener.SelectMaterial(card);
				return;
			}

			// EquippedCardNotification invokes this callback only on a yes answer.
			EquippedCardNotification(result => {
				if (!result) {
					return;
				}

				strengthener.SelectMaterial(card);
			});
		}

		private void OnLongTapSceneCard(string id) {
			var card = skillCardList.FirstOrDefault((x) => x.Id == id);

			Controller.Instance.OpenSkillCardDetailWindow(card);
		}

		private void OnLongTapBaseCard() {
			OnLongTapSceneCard(strengthener.BaseCard.Id);
		}

		/// <summary>
		/// 強化対象のカードを未選択に戻す方法には、「未選択にする」ボタンと「次へ」ボタンで画面を
		/// タップする２つがあり、
		/// 「→ 強化対象のカードを未選択にする」は、その両方の動作に対して、確認画面を出す。
		/// </summary>
		/// <param name="notification">通知するかどうか</param>
		private void UnselectBaseCard(bool notification) {
			// Confirmation is asked only when the caller wants it and the strengthener reports
			// Synthesizable; otherwise the base is cleared at once. Clearing to null before
			// switching modes makes UpdateIconParameter take its no-base branch.
			if (notification && strengthener.Synthesizable) {
				UnselectBaseNotification(result => {
					if (!result) {
						return;
					}

					SelectBaseCard(null);
					ChangeState(SelectMode.BaseSelect);
				});
				return;
			}
			SelectBaseCard(null);
			ChangeState(SelectMode.BaseSelect);
		}

		private void OnSelectNextButton() {
			ChangeState(SelectMode.MaterialSelect);
		}

		private void OnSelectBackButton() {
			// In base selection, back simply clears the base; in material selection it may first
			// ask the player to confirm.
			if (currentSelectMode == SelectMode.BaseSelect) {
				UnselectBaseCard(false);
				return;
			}
			if (currentSelectMode == SelectMode.MaterialSelect) {
				// マテリアルカードが一枚でもあったらメッセージを表示する
				UnselectBaseCard(true);
				return;
			}
		}

		private void ChangeState(SelectMode mode) {
			currentSelectMode = mode;
			nextButton.gameObject.SetActive(mode == SelectMode.BaseSelect);
			backButton.gameObject.SetActive(mode == SelectMode.MaterialSelect);
			determButton.gameObject.SetActive(mode == SelectMode.MaterialSelect);
			materialSelectLabel.SetActive(mode == SelectMode.MaterialSelect);

			var excludeList = Enumerable.Empty<Network.Rpc.SkillCard>();
			// During base selection every card whose classification is not レア is hidden, so only
			// レア cards can become the base.
			if (mode == SelectMode.BaseSelect) {
				excludeList = skillCardList.Where(
					(x) => {
						SkillCardSetting setting = GetOrDefaultMaster(x.MasterSkillCardId);
						return setting.classification != SkillCardClassification.レア;
					}
				);
			} else if (mode == SelectMode.MaterialSelect) {
				// ベースカードが限界レベルに達している時だけ発動
				var baseMaster = GetOrDefaultMaster(strengthener.BaseCard.MasterSkillCardId);
				// True when the base card's level has reached its classification limit. For
				// example, with a limit of 50 and a level of 50, only cards sharing the base's
				// skillId or classed 超レア stay visible.
				var muximumLevel = strengthener.BaseCard.CurrentLevel >= baseMaster.classification.GetLimitLevel();
				excludeList = skillCardList.Where(
					(x) => {
						// The base itself is always hidden from the material choices; the check is
						// by reference, against the object held by the strengthener.
						if (x == strengthener.BaseCard) {
							return true;
						}

						if (!muximumLevel) {
							return false;
						}

						SkillCardSetting master = GetOrDefaultMaster(x.MasterSkillCardId);
						var compatible = master.skillId == baseMaster.skillId || master.classification == SkillCardClassification.超レア;
						return !compatible;
					}
				);
			}

			// Where is deferred, so these lambdas run whenever cardList enumerates the list, and
			// each run reads strengthener.BaseCard at that moment.
			cardList.SetExcludeList(excludeList);
			UpdateIconParameter();
		}

		private void UpdateIconParameter() {
			var baseCard = strengthener.BaseCard;
			// With no base, or during base selection, only the base is highlighted and numbering
			// is cleared. A card is disabled when both its card level and its skill level are at
			// their maxima, for example a card at its level limit with skill level 5.
			if (currentSelectMode == SelectMode.BaseSelect || baseCard == null) {
				cardList.ParamList.ForEach(param => {
					var master = GetOrDefaultMaster(param.card.MasterSkillCardId);
					param.selected = baseCard != null ? baseCard.Id == param.card.Id : false;
					param.selectNumbser = -1;
					param.skillLevelUp = false;
					param.equipped = param.card.Equipped;
					param.disabled = param.card.CurrentLevel >= master.classification.GetLimitLevel() && param.card.SkillCurrentLevel >= MaxCardSkillLevel;
				});
			} else if (currentSelectMode == SelectMode.MaterialSelect) {
				var baseMaster = GetOrDefaultMaster(baseCard.MasterSkillCardId);
				cardList.ParamList.ForEach(param => {
					var master = GetOrDefaultMaster(param.card.MasterSkillCardId);
					// Marks the materials that can raise the skill level, using the same rule as
					// ChangeState's exclusion: the same skillId as the base, or 超レア.
					var skillLevelUp = baseMaster.skillId == master.skillId || master.classification == SkillCardClassification.超レア;
					param.selected = false;
					param.selectNumbser = strengthener.MaterialIndexOf(param.card);
					param.skillLevelUp = skillLevelUp;
					param.equipped = param.card.Equipped;
					param.disabled = false;
				});
			}
			// Pushes the rewritten parameters to the visible list.
			cardList.UpdateList();
		}

		private SkillCardSetting GetOrDefaultMaster(string id) {
			return Singleton<Locator>.Instance.SkillCard.GetOrDefault(new SkillCardId(id));
		}

		private bool IsDuringProbabilityCampaign() {
			var scenarioStrengthenExpCampaign = Singleton<Locator>.Instance.Campaign.GetRate(CampaignType.SceneCartStregtheningExp, TimeSynchronizer.Now);
			// A rate of exactly 1 means no campaign; any other rate counts as an active campaign.
			return scenarioStrengthenExpCampaign != 1;
		}

		/// <summary>
		/// 装備されているカードに対する操作を行った時の通知
		/// </summary>
		private void EquippedCardNotification(System.Action<bool> onSelect) {
			// The callback runs only on yes, so onSelect always receives true; a no answer just
			// closes the dialog.
			Controller.Instance.ShowYesNoDialog(Layer.FrontBack, new MessageId("Msg_Str_0390"), new MessageId("Msg_Str_0410"), new MessageId("Msg_Str_0600"), answer => {
				if (!answer) {
					return;
				}

				onSelect(answer);
			});
		}

		private void UnselectBaseNotification(System.Action<bool> onSelect) {
			Controller.Instance.ShowYesNoDialog(Layer.FrontBack, new MessageId("Msg_Str_0400"), new MessageId("Msg_Str_0420"), new MessageId("Msg_Str_0610"), answer => {
				if (!answer) {
					return;
				}

				onSelect(answer);
			});
		}

		/// <summary>
		/// 強化「決定」ボタンを押した時の処理
		/// </summary>
		private void OnSynthesis() {
			if (!strengthener.Synthesizable) {
				// この処理の余地は無いはず
				return;
			}
			var confirmation = Controller.Instance.AddWindow<CardStrengtheningConfirmation>(WindowType.SkillCardStrengtheningConfirmation, Layer.FrontBack, true);

			var materials = strengthener.Materials;
			var chance = strengthener.CountTotalSkillLevelUpChance();
			// The request is sent only when the confirmation window calls back, and it reads the
			// base and materials from the strengthener at that moment.
			confirmation.Set(materials, chance, IsDuringProbabilityCampaign(), strengthener.BaseCard.CurrentLevel, strengthener.CalcSimulationLevel(), () => {
				// 実行フェーズ
				// 選択したカードで強化を実行する。
				Requester.Send(new StrengthenSkillCardRequest() {
					SkillCardId = strengthener.BaseCard.Id,
					MaterialSkillCardIds = strengthener.Materials.Select(x => x.Id).ToList(),
				},
				OnReceiveResult, OnReceiveError);
			});
		}

		private void OnReceiveResult(StrengthenSkillCardResponse result) {
			// Errors are ignored while the result plays; the flag is cleared when the direction
			// finishes or when an asset fails to load.
			Session.Instance.SetErrorIgnore(true);
			PlayDirection(result, () => {
				// レスポンスで送られてきたベースカードを元に、スキルカードリストから消す。
				skillCardList = skillCardList
					.Where(card => card.Id != result.response.SkillCard.Id && !result.response.UsedMaterialSkillCardIds.Any(x => card.Id == x))
					.ToList();
				skillCardList.Add(result.response.SkillCard);
				cardList.Initilized(skillCardList, OnSelectListSceneCard, OnLongTapSceneCard);

				// Runs after the list is rebuilt, because its mode change filters and flags the
				// new list.
				UpdateLocalState(result.response.SkillCard);
				UpdatePossessionCount();
			});
		}

		private void UpdateLocalState(Network.Rpc.SkillCard newBaseCard) {
			// Clearing fires the materials count-changed subscriber, so the preview and the Decide
			// button reset.
			strengthener.ClearMaterials();

			var baseMaster = GetOrDefaultMaster(newBaseCard.MasterSkillCardId);
			var maximumCardLevel = newBaseCard.CurrentLevel >= baseMaster.classification.GetLimitLevel();
			var maximumSkillCardLevel = newBaseCard.SkillCurrentLevel >= MaxCardSkillLevel;
			// If the card is fully maxed, the screen goes back to base selection. If its card
			// level is below the limit, the base stays and material selection resumes. If the
			// level is at the limit but the skill is not maxed, the base stays only when another
			// card shares its skillId or is 超レア.
			if (maximumCardLevel && maximumSkillCardLevel) {
				UnselectBaseCard(false);
			} else if (!maximumCardLevel) {
				SelectBaseCard(newBaseCard);
				ChangeState(SelectMode.MaterialSelect);
			} else {
				var existsMaterial = skillCardList.Any((x) => {
					if (newBaseCard.Id == x.Id) {
						return false;
					}
					var master = Singleton<Locator>.Instance.SkillCard.GetOrDefault(new SkillCardId(x.MasterSkillCardId));
					var compatible = master.skillId == baseMaster.skillId || master.classification == SkillCardClassification.超レア;
					return compatible;
				});
				if (existsMaterial) {
					SelectBaseCard(newBaseCard);
					ChangeState(SelectMode.MaterialSelect);
				} else {
					UnselectBaseCard(false);
				}
			}
		}

		private void OnReceiveError(System.Exception e) {
			// Only these two server codes are logged; any other error gets no handling here.
			if (e is RpcErrorException) {
				var ex = e as RpcErrorException;
				if (ex.Response.Content.Code == "material_excess") {
					Debug.LogError("素材が過剰");
				} else if (ex.Response.Content.Code == "level_limit") {
					Debug.LogError("既にレベルが上限に達している");
				}
			}
		}

		private void PlayDirection(StrengthenSkillCardResponse result, System.Action onOpen) {
			// The screen stays darkened until both assets have loaded or either load fails.
			Darken.Instance.Push();
			// 演出再生
			Loader.LoadAsync<GameObject>(new AssetBundlePath("cutin/strengthcard"), new AssetPath("StrengthCard.prefab"), null, null)
				.Subscribe(
					prefab => {
						var strengthPath = new AssetBundlePath("cutin/skillcard_levelup");
						var skeletonDataPath = new AssetPath("spi_scard_special_SkeletonData.asset");
						Loader.LoadAsync<Spine.Unity.SkeletonDataAsset>(strengthPath, skeletonDataPath, null, null)
							.Subscribe(
								asset => {
									Darken.Instance.Pop();
									// Read before onOpen runs, because onOpen leads to
									// UpdateLocalState, which clears the materials and may replace
									// the base.
									var isEffective = strengthener.ContainsSameCardInMaterial();
									var beforeCard = strengthener.BaseCard;
									var direction = Controller.Instance.AddWindow<SkillCardDirection>(WindowType.SkillCardDirection, Layer.FrontBack, false);
									direction.Play(prefab, asset, beforeCard, result.response.SkillCard, result.response.ObtainedExp, result.response.Result, isEffective, () => {
										if (result.response.MissionAchieved) {
											Controller.Instance.PopMissionAchiveNotice(0);
										}

										Session.Instance.SetErrorIgnore(false);
									});
									// The list is rebuilt behind the direction window right after
									// the direction starts.
									onOpen();
								}, e => OnDirectionLoadError(onOpen)
							).AddTo(gameObject);
					}, e => OnDirectionLoadError(onOpen)
				)
				.AddTo(gameObject);
		}

		/// <summary>
		/// On a failed load the darkening and the error-ignore flag are still undone, and the local
		/// state is updated without any direction.
		/// </summary>
		private void OnDirectionLoadError(System.Action onOpen) {
			Darken.Instance.Pop();
			Session.Instance.SetErrorIgnore(false);
			onOpen();
		}

		/// <summary>
		/// 選択モード
		/// </summary>
		public enum SelectMode {
			/// <summary>選択モード：ベース選択</summary>
			BaseSelect,
			/// <summary>選択モード：素材選択</summary>
			MaterialSelect,
		}
	}
}
