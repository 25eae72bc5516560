/*
 * Shows the player's parcels (mailbox items) six per page and lets the player read one, receive
 * one, or receive all of them. Opening the window fetches a batch of parcels from the server, and
 * each result is appended to the parcels list. Refresh then drops invalid entries, updates the
 * page labels and navigation buttons, and fills the pooled buttons. Page changes trigger Refresh
 * and fetch the next batch once the page reaches currentMaxPage. Every fetch restarts a 30-minute
 * timer whose dialog calls RegetParcels, which clears the list and starts again from page 1.
 */
namespace Galvezo.UI.Post
{
	using Player = Galvezo.Models.Player.Player;
	using Controller = Galvezo.UI.Controller;
	using System;
	using System.Linq;
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.UI;

	using UniRx;

	using Galvezo.Purchase;
	using Galvezo.Generic;
	using Galvezo.Models.Player;
	using Galvezo.Utility;
	using Galvezo.Api;
	using Galvezo.Network.Rpc;

	using Button = Galvezo.UI.Button;

	using SolteRex;

	public class ParcelList : Window
	{
		/// <summary>
		/// Shown by the 30-minute timer in Start; confirming it reloads every parcel.
		/// </summary>
		static readonly MessageId refreshMessage = new MessageId("Msg_Post_0040");

		static readonly MessageId outOfDateMessage = new MessageId("Msg_Post_0050");
		static readonly MessageId invalidMessage = new MessageId("Msg_Post_0060");
		static readonly MessageId overLimitMessage = new MessageId("Msg_Post_0070");
		static readonly MessageId alreadyReceivedMessage = new MessageId("Msg_Post_0080");

		static readonly MessageId completeMessage = new MessageId("Msg_Post_0210");
		static readonly MessageId nothingMessage = new MessageId("Msg_Post_0220");
		static readonly MessageId outOfDateMultiMessage = new MessageId("Msg_Post_0230");
		static readonly MessageId overLimitMultiMessage = new MessageId("Msg_Post_0240");
		static readonly MessageId invalidMultiMessage = new MessageId("Msg_Post_0260");

		/// <summary>
		/// These two values together set the batch size: 6 parcels per page times 20 pages gives
		/// 120 parcels per request.
		/// </summary>
		public readonly int parcelCountPerPage = 6;
		public readonly int maxPagesCount = 20;

		[SerializeField]
		private Transform contentRoot;
		[SerializeField]
		private ParcelButton parcelPrefab;
		[SerializeField]
		private SyncText currentPageText;
		[SerializeField]
		private SyncText maxPageText;
		[SerializeField]
		private SyncText emptyMessage;
		[SerializeField]
		private Button receiveAllButton;
		[SerializeField]
		private UnityEngine.UI.Button previewButton;
		[SerializeField]
		private UnityEngine.UI.Button nextButton;
		[SerializeField]
		private Button closeButton;

		private int totalCount;
		private List<Parcel> parcels;
		/// <summary>
		/// Set to the sync-corrected Unix time at each fetch and sent as BeforeAt by both the fetch
		/// and the receive-all requests.
		/// </summary>
		private ReactiveProperty<long> lastTimestamp;
		private ReactiveProperty<int> page;
		/// <summary>
		/// The page count covered by the batches requested so far; it grows by maxPagesCount each
		/// time the player reaches it.
		/// </summary>
		private int currentMaxPage = 0;
		private IntReactiveProperty parcelCount;
		private ParcelButton[] buttons;

		private void Awake()
		{
			closeButton.onClick.AddListener(() => OnBackKey());
			receiveAllButton.onClick.AddListener(RequestReceiveAllParcels);
			previewButton.onClick.AddListener(OnPreviewPage);
			nextButton.onClick.AddListener(OnNextPage);
			parcels = new List<Parcel>();
			currentMaxPage = maxPagesCount;
			lastTimestamp = new ReactiveProperty<long>();
			page = new ReactiveProperty<int>(1);

			// The badge counter is shared with the player's bag data, so the local decrements
			// below change the same property that holds the server's BadgeCount.
			parcelCount = Player.Instance.BagInformation.ParcelCount;

			// The button pool has to exist before Refresh runs, because DisableAllButtons and
			// SetupButtons index into it.
			AddParcelButtons();
		}

		private void Start()
		{
			IDisposable disposable = null;
			// SkipLatestValueOnSubscribe ignores the initial 0, so the timer only starts after a
			// real fetch. Disposing the previous timer first means only the latest fetch can raise
			// the prompt.
			lastTimestamp.SkipLatestValueOnSubscribe().Subscribe(l =>
			{
				if (disposable != null) disposable.Dispose();
				disposable = Observable.Timer(TimeSpan.FromMinutes(30d))
								.Subscribe(_ =>
								{
									ControllerExtension.ShowTextDialog(SingletonMonoBehaviour<Controller>.Instance, CurrentLayer, refreshMessage, RegetParcels);
								}).AddTo(this.gameObject);
			}).AddTo(this.gameObject);
			// Example: with currentMaxPage at 20, reaching page 20 raises it to 40 and requests
			// the second batch. Refresh runs first with the data already held and runs again when
			// the batch arrives.
			page.SkipLatestValueOnSubscribe()
				.Subscribe(v =>
				{
					Refresh();
					if (v >= currentMaxPage)
					{
						currentMaxPage += maxPagesCount;
						RequestGetParcels();
					}
					currentPageText.text = v.ToString();
				}).AddTo(this.gameObject);
		}

		private void RequestGetParcels()
		{
			lastTimestamp.Value = TimeCalculator.ToUnixTime(TimeSynchronizer.UtcNow);

			// Page is derived from the bound. For example, 40 / 20 requests batch 2 of 120
			// parcels.
			var request = new GetParcelsRequest
			{
				Count = (parcelCountPerPage * maxPagesCount),
				Page = (currentMaxPage / maxPagesCount),
				BeforeAt = lastTimestamp.Value
			};

			Requester.Send(request, OnReceiveGetParcelsResult, OnReceiveError, UniqueUI: true);
		}

		private void OnReceiveGetParcelsResult(GetParcelsResponse data)
		{
			// Batches are appended, so the list index matches the order of page and slot.
			parcels.AddRange(data.response.Parcels);
			parcelCount.Value = data.response.BadgeCount;

			Refresh();
		}

		private void RequestReadParcel(string id)
		{
			Parcel parcel = parcels.Find(p => p.Id == id);
			// Parcels that are missing or already read send no request; OnSelectButton opens the
			// detail of a read parcel directly.
			if (parcel == null || parcel.Read) return;

			var request = new ReadParcelRequest
			{
				Id = id
			};

			Requester.Send(request, (ReadParcelResponse data) =>
			{
				OpenDetailWindow(parcel);

				parcel.Read = true;
				// The badge drops only when marking the parcel read makes Validate fail. Refresh
				// then removes that parcel from the list.
				if (!parcel.Validate())
				{
					parcelCount.Value--;
				}

				Refresh();
			}, OnReceiveError, UniqueUI: true);
		}

		private void RequestReceiveParcel(string id)
		{
			Parcel parcel = parcels.Find(p => p.Id == id);
			if (parcel == null || parcel.Received) return;

			var request = new ReceiveParcelRequest
			{
				Id = id
			};

			Requester.Send(request, OnReceiveReceiveParcelResult, OnReceiveReceiveParcelError, UniqueUI: true);
		}

		private void OnReceiveReceiveParcelResult(ReceiveParcelResponse data)
		{
			// Goes through the one-argument overload, which also updates the bag before marking
			// the parcel.
			OnReceivedParcel(data.response.Result.Id);
			ControllerExtension.ShowTextDialog(SingletonMonoBehaviour<Controller>.Instance, new MessageId("Msg_Post_0100"), null);
		}

		private void OnReceiveReceiveParcelError(RpcErrorException error)
		{
			MessageId messageId;
			// Unknown codes fall back to the generic invalid message. Every case reloads the list
			// when the dialog closes, so the local list can be brought back in line with the
			// server.
			switch (error.Response.Content.Code)
			{
				case "out_of_date":
					messageId = outOfDateMessage;
					break;

				case "already_received":
					messageId = alreadyReceivedMessage;
					break;
			
				case "over_limit":
					messageId = overLimitMessage;
					break;
			
				default:
					messageId = invalidMessage;
					break;
			}
			ControllerExtension.ShowTextErrorDialog(SingletonMonoBehaviour<Controller>.Instance, messageId, RegetParcels);
		}

		private void RequestReceiveAllParcels()
		{
			var request = new ReceiveAllParcelsRequest
			{
				BeforeAt = lastTimestamp.Value
			};

			Requester.Send(request, OnReceiveReceiveAllParcelsResult, OnReceiveReceiveAllParcelsError, UniqueUI: true);
		}

		private void OnReceiveReceiveAllParcelsResult(ReceiveAllParcelsResponse data)
		{
			// The local list is not changed here. The result window's callback, RegetParcels,
			// reloads it.
			Player.Instance.BagInformation.Update();

			var response = data.response;

			OpenReceivedWindow(
				response.Result,
				response.OutOfDateParcelsCount > 0,
				response.OverLimitParcelsCount > 0,
				response.AnotherErrorParcelsCount > 0
			);
		}

		private void OnReceiveReceiveAllParcelsError(RpcErrorException error)
		{
			// Only out_of_date reloads the list; any other code is only logged.
			switch (error.Response.Content.Code)
			{
				case "out_of_date":
					ControllerExtension.ShowTextErrorDialog(SingletonMonoBehaviour<Controller>.Instance, outOfDateMessage, RegetParcels);
					break;

				default:
					Debug.LogError(error.Response.Content.Code);
					break;
			}
		}

		private void Refresh()
		{
			DisableAllButtons();

			// Invalid parcels are removed before counting, so the page totals and the buttons
			// reflect only parcels that pass Validate.
			parcels.RemoveAll(p => !p.Validate());
			totalCount = parcels.Count;

			// Example: 13 parcels gives ceil(13 / 6) = 3 pages. An empty list still shows 1, and
			// the value never exceeds currentMaxPage.
			maxPageText.text = Mathf.Clamp(Mathf.CeilToInt((float)totalCount / parcelCountPerPage), 1, currentMaxPage).ToString();
			emptyMessage.gameObject.SetActive(totalCount == 0);
			previewButton.gameObject.SetActive(page.Value > 1);
			// On page 2, 2 * 6 = 12 < 13, so Next stays visible; OnNextPage applies the same test.
			nextButton.gameObject.SetActive(page.Value * parcelCountPerPage < parcels.Count);
			receiveAllButton.interactable = totalCount > 0 && parcels.Find(p => p.Gift != null && !p.Received) != null;

			int startIndex = (page.Value - 1) * parcelCountPerPage;
			// Removal can leave the current page past the end. For example, page 3 starts at index
			// 12 but only 12 parcels remain. Stepping back changes page, whose subscription calls
			// Refresh again, so this pass returns without filling buttons.
			if (startIndex > totalCount - 1 && totalCount > 0 && page.Value > 1)
			{
				OnPreviewPage();
				return;
			}
			SetupButtons(startIndex);
		}

		private void RegetParcels()
		{
			parcels.Clear();
			// After Clear, this also releases the list's capacity.
			parcels.TrimExcess();
			currentMaxPage = maxPagesCount;

			// If page is already 1, the property does not notify, so no Refresh runs until the
			// fetch result arrives.
			page.Value = 1;
			RequestGetParcels();
		}

		private void OnReceiveError(RpcErrorException e)
		{
			switch (e.Response.Content.Code)
			{
				case "out_of_date":
					// Unlike the receive errors, this shows the message without reloading.
					ControllerExtension.ShowTextErrorDialog(SingletonMonoBehaviour<Controller>.Instance, new MessageId("Msg_Post_0090"), null);
					break;

				default:
					Debug.LogError(e.Response.Content.Code);
					break;
			}
		}

		private void AddParcelButtons()
		{
			buttons = new ParcelButton[parcelCountPerPage];
			// The template is hidden before cloning, so it never shows among the slots and the
			// clones start inactive.
			parcelPrefab.gameObject.SetActive(false);
			for (int i = 0; i < parcelCountPerPage; i++)
			{
				var obj = Instantiate(parcelPrefab, contentRoot);
				obj.RegistOnClick(OnSelectButton);
				obj.RegistOnLongTapRewardIcon(OpenItemDetail);
				buttons[i] = obj;
			}
		}

		private void SetupButtons(int startIndex)
		{
			// The end is clamped to the list length, so a short last page fills only the first
			// slots. The button index i - startIndex always falls in 0 to 5.
			int endIndex = Mathf.Min(startIndex + parcelCountPerPage, parcels.Count);
			for (int i = startIndex; i < endIndex; i++)
			{
				Parcel parcel = parcels[i];
				ParcelButton button = buttons[i - startIndex];
				button.UpdateButton(parcel);
			}
		}

		private void OnSelectButton(string parcelId)
		{
			Parcel parcel = parcels.Find(p => p.Id == parcelId);
			if (parcel == null) return;

			// Parcels without a message are received at once. A parcel with a message is marked
			// read on the first tap, which also opens its detail, and later taps only open the
			// detail.
			if (string.IsNullOrEmpty(parcel.Message))
			{
				RequestReceiveParcel(parcelId);
			}
			else if (!parcel.Read)
			{
				RequestReadParcel(parcelId);
			}
			else
			{
				OpenDetailWindow(parcel);
			}
		}

		private void OpenDetailWindow(Parcel selected)
		{
			var window = SingletonMonoBehaviour<Controller>.Instance.AddWindow<ParcelDetail>(WindowType.ParcelDetail, CurrentLayer, true);
			window.SetupWindow(selected);
			// Receiving from the detail window reports back through the overload that updates the
			// bag.
			window.RegistOnReceived(OnReceivedParcel);
		}

		private void OpenReceivedWindow(IEnumerable<ParcelReceiveResult> receivedResults, bool outOfDate, bool overLimit, bool otherError)
		{
			// Only one warning is shown, in this priority: out of date, then over limit, then
			// other errors.
			MessageId warningMessageId = null;
			if (outOfDate)
			{
				warningMessageId = outOfDateMultiMessage;
			}
			else if (overLimit)
			{
				warningMessageId = overLimitMultiMessage;
			}
			else if (otherError)
			{
				warningMessageId = invalidMultiMessage;
			}

			var window = SingletonMonoBehaviour<Controller>.Instance.AddWindow<ReceiveResult>(WindowType.ParcelReceive, CurrentLayer, true);
			window.SetMessage(completeMessage, nothingMessage);
			// Only the gift of each result is passed on, and closing the window reloads the list.
			window.Setup(
				receivedResults.Select(x => x.Gift),
				warningMessageId,
				RegetParcels
			);

			Refresh();
		}

		private void OnReceivedParcel(string id)
		{
			Player.Instance.BagInformation.Update();
			OnReceivedParcel(id, true);
		}

		/// <summary>
		/// The refresh flag allows marking without redrawing; the one caller shown passes true.
		/// </summary>
		private void OnReceivedParcel(string id, bool refresh)
		{
			Parcel parcel = parcels.Find(p => p.Id == id);
			if (parcel == null) return;

			parcel.Received = true;
			if (!parcel.Validate())
			{
				parcelCount.Value--;
			}
			if (refresh) Refresh();
		}

		public void OnNextPage()
		{
			// Mirrors the visibility test for Next in Refresh, so a stray call cannot move past
			// the last loaded parcel.
			if ((page.Value * parcelCountPerPage) >= parcels.Count) return;

			page.Value++;
		}

		public void OnPreviewPage()
		{
			if (page.Value <= 1) return;

			page.Value--;
		}

		void OpenItemDetail(RewardType type, RewardID id, int count)
		{
			ControllerExtension.OpenItemDetailWindow(SingletonMonoBehaviour<Controller>.Instance, type, id, count);
		}

		private void DisableAllButtons()
		{
			foreach (ParcelButton obj in buttons)
			{
				obj.gameObject.SetActive(false);
			}
		}

		public override void OnOpen()
		{
			// The fetch starts at once, alongside the open animation, rather than after it
			// completes.
			this.PopupOpen(base.OnOpen);

			RequestGetParcels();
		}

		public override void OnClose()
		{
			this.PopupClose(base.OnClose);
		}

		public override void OnActivate()
		{
			// Redraws from the parcels already held, without a server request.
			Refresh();
		}

		public override bool OnBackKey()
		{
			PlayBackKeySe();
			CloseWindow();
			return true;
		}
	}
}
