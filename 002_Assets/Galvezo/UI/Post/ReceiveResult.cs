/*
 * Shows the rewards granted by a receive-all action, sorted by type and then rarity or id,
 * together with an optional warning and a completion or empty status. `SetMessage` has to be
 * called before `Setup`, because `Setup` chooses between the two stored messages. When there is at
 * least one reward, `Setup` also attaches the caller's close action to the close button.
 */
namespace Galvezo.UI.Post
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using SolteRex;
	using Galvezo.Generic;
	using Galvezo.Network.Rpc;
	using Galvezo.Utility;

	public class ReceiveResult : Window
	{
		[SerializeField]
		private SyncText warningMessage;
		[SerializeField]
		private SyncText statusMessage;
		[SerializeField]
		private ScrollRect scrollRect;
		[SerializeField]
		private Button closeButton;
		[SerializeField]
		private GiftItemElement elementPrefab;
		
		private MessageId completeMessage;
		private MessageId nothingMessage;

		public override void OnOpen()
		{
			base.OnOpen();
			closeButton.onClick.AddListener(CloseWindow);
		}

		public override bool OnBackKey()
		{
			PlayBackKeySe();
			CloseWindow();
			return true;
		}

		public void SetMessage(MessageId complete, MessageId nothing)
		{
			completeMessage = complete;
			nothingMessage = nothing;
		}

		public void Setup(IEnumerable<Reward> receivedResults, MessageId warningMessageId, Action onClose)
		{
			// Converts server rewards into `RewardSetting` values and passes them to the overload
			// below.
			Setup(
				receivedResults.Select(x => new RewardSetting
				       {
									type = Deserializer.ToRewardType(x.Type),
									id = new RewardID(x.Id),
									number = x.Count
								}),
				warningMessageId,
				onClose
				);;
		}

		public void Setup(IEnumerable<RewardSetting> results, MessageId warningMessageId, Action onClose)
		{
			if (warningMessageId != null)
			{
				warningMessage.Sync(warningMessageId);
			}
			else
			{
				warningMessage.text = string.Empty;
			}
			statusMessage.Sync(results.Any() ? completeMessage : nothingMessage);
			// Hides the parent of the scroll view when there are no rewards, leaving only the
			// status text.
			scrollRect.transform.parent.gameObject.SetActive(results.Any());

			foreach (var obj in Sort(results))
			{
				var element = Instantiate(elementPrefab, scrollRect.content);
				element.Set(obj.type, obj.id, obj.number);
			}

			// The caller's close action, such as a list reload, is only attached when something
			// was received.
			if (results.Any())
			{
				closeButton.onClick.AddListener(() => onClose());
			}
		}

		private IEnumerable<RewardSetting> Sort(IEnumerable<RewardSetting> results)
		{
			// Groups are ordered by a fixed rank: items, then characters, movies, story books,
			// skill cards, titles, frames and paid stones. Unlisted types rank last. The stable
			// sort keeps equal ranks in the order their first element appeared.
			var sorted = results
				.GroupBy(x => x.type)
				.OrderBy(x =>
				{
					switch (x.Key)
					{
						case RewardType.USER_ITEM:
							return 0;
						case RewardType.CHARACTER:
							return 10;
						case RewardType.MOVIE:
							return 11;
						case RewardType.STORIES_BOOK:
							return 12;
						case RewardType.SKILL_CARD:
							return 20;
						case RewardType.TITLE:
							return 30;
						case RewardType.PROFILE_ICON_FRAME:
							return 31;
						case RewardType.GSTONE_PAID:
							return 50;
						default:
							return int.MaxValue;
					}
				});
			return sorted.SelectMany(x =>
			{
				switch (x.Key)
				{
					case RewardType.CHARACTER:
					case RewardType.MOVIE:
						return x
							.OrderByDescending(y =>
							{
								// A character with no master entry ranks as rarity 0, so it sorts
								// after rated entries, and ties are then broken by id.
								var charaMaster = Singleton<Locator>.Instance.Character.GetOrDefaultMaster(y.id.Value);
								return charaMaster == null ? 0 : (int)charaMaster.rarity;
							})
							.ThenBy(y => y.id.Value);
					case RewardType.SKILL_CARD:
						return x
							.OrderByDescending(y =>
							{
								var card = Singleton<Locator>.Instance.SkillCard.GetOrDefault(new SkillCardId(y.id.Value));
								return card == null ? 0 : (int)card.rarity;
							})
							.ThenBy(y => y.id.Value);
					case RewardType.GSTONE_PAID:
					case RewardType.USER_ITEM:
						// Items and paid stones are merged into a single entry with an empty id
						// and a summed amount. For example, item amounts 3 and 5 become one entry
						// of 8.
						return new[] { new RewardSetting
						               {
						               	type = x.Key,
						               	id = new RewardID(string.Empty),
						               	number = x.Sum(y => y.number)
						               } }.OrderBy(y => y);
					default:
						return x.OrderBy(y => y.id.Value);
				}
			});
		}
	}
}
