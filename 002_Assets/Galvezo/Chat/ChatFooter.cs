using System;
using Galvezo.Asset;
using Galvezo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Chat
{
	/// <summary>
	/// チャットウィンドウ下部の操作部
	/// ログの開閉、発言入力、スタンプ、ルーム一覧と、それぞれのバッジ
	/// </summary>
	public class ChatFooter : MonoBehaviour
	{
		/// <summary>
		/// ログ画面の開閉
		/// </summary>
		[SerializeField]
		private UnityEngine.UI.Toggle chatToggle;

		/// <summary>
		/// 発言入力欄
		/// </summary>
		[SerializeField]
		private UnityEngine.UI.InputField inputField;

		[SerializeField]
		private UnityEngine.UI.Button sendButton;

		[SerializeField]
		private UnityEngine.UI.Button stampButton;

		[SerializeField]
		private UnityEngine.UI.Button roomListButton;

		/// <summary>
		/// グループに参加したときのバッジ
		/// </summary>
		[SerializeField]
		private GameObject joinedBadge;

		/// <summary>
		/// グループからキックされたときのバッジ
		/// </summary>
		[SerializeField]
		private GameObject kickedBadge;

		/// <summary>
		/// 未読のバッジ
		/// </summary>
		[SerializeField]
		private GameObject unreadBadge;

		[SerializeField]
		private Text unreadText;

		private bool authorized = true;

		private bool restricted;

		/// <summary>
		/// ログ画面が開いた(true)・閉じた(false)
		/// </summary>
		public event Action<bool> onOpen = delegate
		{
		};

		/// <summary>
		/// ルーム一覧を開く
		/// </summary>
		public event Action onOpenRoomList = delegate
		{
		};

		/// <summary>
		/// 発言先のルームのアドレス
		/// </summary>
		public Func<string> getCurrentRoomAddress = () => string.Empty;

		/// <summary>
		/// クエスト中(スタンプ一覧で同行募集を出せる)
		/// </summary>
		public bool InBattle { get; set; }

		/// <summary>
		/// チュートリアルの指示中はボタンを押させない
		/// </summary>
		public bool IsRestrictButton
		{
			get
			{
				return restricted;
			}
			set
			{
				restricted = value;
				UpdateInteractable();
			}
		}

		private void Awake()
		{
			chatToggle.onValueChanged.AddListener(delegate(bool isOn)
			{
				onOpen(isOn);
			});
			sendButton.onClick.AddListener(Send);
			stampButton.onClick.AddListener(OpenStampWindow);
			roomListButton.onClick.AddListener(delegate
			{
				onOpenRoomList();
			});
		}

		/// <summary>
		/// ログ画面を閉じる
		/// </summary>
		public void CloseLogWindow()
		{
			chatToggle.isOn = false;
		}

		/// <summary>
		/// ログ画面の開閉ボタンを出す・隠す
		/// </summary>
		public void SetActiveChatToggle(bool active)
		{
			if (!active)
			{
				CloseLogWindow();
			}
			chatToggle.gameObject.SetActive(active);
		}

		/// <summary>
		/// チャットの利用許可が変わった
		/// </summary>
		public void ChangeAuth(bool auth)
		{
			authorized = auth;
			if (!auth)
			{
				inputField.text = string.Empty;
				CloseLogWindow();
			}
			UpdateInteractable();
		}

		public void SetActiveJoinedBadge(bool active)
		{
			joinedBadge.SetActive(active);
		}

		public void SetActiveKickedBadge(bool active)
		{
			kickedBadge.SetActive(active);
		}

		public void SetUnreadCount(int count)
		{
			unreadBadge.SetActive(count > 0);
			unreadText.text = count.ToString();
		}

		private void UpdateInteractable()
		{
			var enable = authorized && !restricted;
			chatToggle.interactable = enable;
			inputField.interactable = enable;
			sendButton.interactable = enable;
			stampButton.interactable = enable;
			roomListButton.interactable = enable;
		}

		private void Send()
		{
			var text = inputField.text;
			inputField.text = string.Empty;
			ChatController.Instance.SendChatMessage(getCurrentRoomAddress(), text);
		}

		private void OpenStampWindow()
		{
			var address = getCurrentRoomAddress();
			if (string.IsNullOrEmpty(address))
			{
				return;
			}
			var stampWindow = Controller.Instance.AddWindow<StampWindow>(WindowType.StampWindow, Layer.FrontBack, true);
			stampWindow.Setup(IconLoader.NormalStamp, address, InBattle, delegate(SolteRex.IconID stamp)
			{
				ChatController.Instance.SendStamp(address, stamp);
			});
		}
	}
}
