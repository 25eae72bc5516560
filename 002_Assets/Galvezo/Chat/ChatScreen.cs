/*
 * A chat log panel that pools RemarkInformation rows under the scroll view content and keeps at
 * most 100 of them. UpdateMessage replaces the whole log, AddMessage inserts one message by
 * timestamp, and RemoveMessage destroys a row by id. remarkList is re-sorted to match sibling
 * order, which both the pooling and the insertion loop rely on. The panel opens and collapses with
 * tweens, and a ChatWindowDragger resizes it by dragging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Api;
using Galvezo.Chat.Remark;
using Galvezo.Models;
using Galvezo.Network.Rpc;
using Galvezo.Sound;
using Galvezo.UI;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Chat
{
	public class ChatScreen : MonoBehaviour
	{
		private const int MaxLog = 100;

		[SerializeField]
		private RemarkInformation remarkPrefab;

		[SerializeField]
		private SyncText roomName;

		[SerializeField]
		private ScrollRect scrollView;

		[SerializeField]
		private ChatWindowDragger dragger;

		/// <summary>
		/// Holds the expanded height that Open restores. Dragging changes it within the range 100
		/// to 1000.
		/// </summary>
		private float currentSize = 500f;

		private RectTransform screenRect;

		public bool InAction { get; set; }

		private List<RemarkInformation> remarkList = new List<RemarkInformation>();

		private Action<RecruitQuestBody> onRecruitQuest = delegate
		{
		};

		private void Awake()
		{
			screenRect = GetComponent<RectTransform>();
			dragger.onDrag += UpdateScreenSize;
			// The panel starts collapsed, so the close sound also plays on Awake.
			Close();
		}

		private void OnDestroy()
		{
			remarkList.ForEach(delegate(RemarkInformation x)
			{
				x.onClick -= OnClickRemark;
			});
			dragger.onDrag -= UpdateScreenSize;
		}

		public void RegistEvent(Action<RecruitQuestBody> onRecruitQuest)
		{
			this.onRecruitQuest = onRecruitQuest;
		}

		public void UpdateRoomName(string name)
		{
			roomName.text = name;
		}

		private void OnClickRemark(Message msg)
		{
			// Row clicks do nothing while InAction is set. For text and stamps, another speaker's
			// profile is fetched with speakerId parsed by int.Parse, which throws on a non-numeric
			// id. The own profile uses the local account code. Other categories are ignored.
			if (InAction)
			{
				return;
			}
			switch (msg.Category)
			{
			case MessageCategory.Message:
			case MessageCategory.Stamp:
				if (!msg.IsOwn)
				{
					Requester.Send(new GetPlayerDetailRequest
					{
						PlayerId = int.Parse(msg.body.message.speakerId)
					}, delegate(GetPlayerDetailResponse res)
					{
						Controller.Instance.AddWindow<OtherPlayerProfile>(WindowType.DetailOtherPlayer, Layer.FrontBack, true).Setup(res.response.PlayerDetail);
					});
					break;
				}
				Controller.Instance.AddWindow<OwnPlayerProfile>(WindowType.DetailOwnPlayer, Layer.FrontBack, true).Setup(global::Galvezo.Models.Player.Player.Instance.AccountCode, msg.body.message.speakerName);
				break;
			case MessageCategory.RecruitQuest:
				onRecruitQuest(msg.body.recruitQuest);
				break;
			}
		}

		private RemarkInformation InstantiateRemark()
		{
			RemarkInformation remarkInformation = UnityEngine.Object.Instantiate(remarkPrefab);
			remarkInformation.transform.SetParent(scrollView.content);
			remarkInformation.transform.localScale = Vector3.one;
			remarkInformation.onClick += OnClickRemark;
			return remarkInformation;
		}

		private RemarkInformation GetOrCreateRemark()
		{
			// Rows are reused in this order: first an inactive row, then a new one while there are
			// fewer than 100. Otherwise the row with the lowest sibling index moves to the end and
			// the list is re-sorted, so the oldest row is recycled. With 120 messages, the rows
			// for messages 101 to 120 overwrite those for 1 to 20, leaving the last 100 in order.
			RemarkInformation remarkInformation = remarkList.FirstOrDefault((RemarkInformation x) => !x.IsActive);
			if (remarkInformation != null)
			{
				remarkInformation.gameObject.SetActive(true);
				return remarkInformation;
			}
			if (remarkList.Count < 100)
			{
				remarkInformation = InstantiateRemark();
				remarkList.Add(remarkInformation);
				return remarkInformation;
			}
			remarkInformation = remarkList.First();
			remarkInformation.transform.SetAsLastSibling();
			remarkList.Sort((RemarkInformation a, RemarkInformation b) => a.transform.GetSiblingIndex() - b.transform.GetSiblingIndex());
			remarkInformation.gameObject.SetActive(true);
			return remarkInformation;
		}

		public void UpdateMessage(IEnumerable<Message> messageList)
		{
			remarkList.Sort((RemarkInformation a, RemarkInformation b) => a.transform.GetSiblingIndex() - b.transform.GetSiblingIndex());
			remarkList.ForEach(delegate(RemarkInformation x)
			{
				x.IsActive = false;
				x.gameObject.SetActive(false);
			});
			// A value of zero scrolls to the bottom. The list was sorted before every row was
			// hidden, so inactive rows are handed out in hierarchy order and the messages keep the
			// order of messageList.
			scrollView.verticalNormalizedPosition = 0f;
			if (!messageList.Any())
			{
				return;
			}
			int num = 0;
			int num2 = messageList.Count();
			foreach (Message message in messageList)
			{
				if (num < num2)
				{
					GetOrCreateRemark().Set(message);
				}
				num++;
			}
		}

		public void AddMessage(Message message)
		{
			RemarkInformation orCreateRemark = GetOrCreateRemark();
			orCreateRemark.Set(message);
			// Walks back from the end and swaps the new row past every row whose timestamp is not
			// older, stopping at the first strictly older one. With rows 10, 20, 30 and a new 25
			// at the end, it swaps with itself, then with 30, and stops at 20, giving 10, 20, 25,
			// 30.
			bool flag = false;
			for (int num = remarkList.Count - 1; num >= 0; num--)
			{
				RemarkInformation remarkInformation = remarkList[num];
				if (remarkInformation.MessageTimeStamp < orCreateRemark.MessageTimeStamp)
				{
					break;
				}
				int siblingIndex = orCreateRemark.transform.GetSiblingIndex();
				orCreateRemark.transform.SetSiblingIndex(remarkInformation.transform.GetSiblingIndex());
				remarkInformation.transform.SetSiblingIndex(siblingIndex);
				flag = true;
			}
			if (flag)
			{
				remarkList.Sort((RemarkInformation a, RemarkInformation b) => a.transform.GetSiblingIndex() - b.transform.GetSiblingIndex());
			}
		}

		public void RemoveMessage(string id)
		{
			RemarkInformation remarkInformation = remarkList.FirstOrDefault((RemarkInformation x) => x.Id == id);
			if (remarkInformation != null)
			{
				remarkList.Remove(remarkInformation);
				UnityEngine.Object.Destroy(remarkInformation.gameObject);
			}
		}

		public void Open()
		{
			SoundManager.Instance.PlaySystemSe("se_sys_window_open");
			UpdateScreenSize(0f, currentSize);
		}

		public void Close()
		{
			SoundManager.Instance.PlaySystemSe("se_sys_window_close");
			UpdateScreenSize(100f, 100f);
		}

		private void UpdateScreenSize(float pos, float size)
		{
			// A running tween is cancelled first so the new open or close replaces it. The
			// position moves over 0.1 s and the height eases over 0.2 s.
			if (LeanTween.isTweening(screenRect))
			{
				LeanTween.cancel(screenRect);
			}
			LeanTween.moveY(screenRect, pos, 0.1f);
			LeanTween.size(screenRect, new Vector2(screenRect.sizeDelta.x, size), 0.2f).setEaseInOutQuint();
		}

		private void UpdateScreenSize(Vector2 delta)
		{
			// The pointer delta is in pixels and is scaled into Controller's screen units, and the
			// height moves opposite to delta.y. With a ratio of 2 and a delta.y of 15, a height of
			// 500 becomes 470. The size is set directly, with no tween.
			float num = Controller.Instance.ScreenSize.y / (float)Screen.height;
			currentSize -= delta.y * num;
			currentSize = Mathf.Max(currentSize, 100f);
			currentSize = Mathf.Min(currentSize, 1000f);
			screenRect.sizeDelta = new Vector2(screenRect.sizeDelta.x, currentSize);
		}
	}
}
