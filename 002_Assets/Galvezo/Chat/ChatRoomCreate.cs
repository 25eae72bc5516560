/*
 * One dialog serves both creating a chat group and editing the current group's settings. The mode
 * is chosen by calling InitializeCreate or InitializeSetting after the window opens. OnOpen must
 * run first because it caches the recruitment and talk category strings that the initializers and
 * send methods compare against. The button found by path is wired to either the create or the edit
 * request. Each request checks the name against a word filter, passes changes to the chat model
 * and closes the window.
 */
using Galvezo.Models.Player;
using Galvezo.Network.Rpc;
using Galvezo.UI;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Chat
{
    public class ChatRoomCreate : ChatDialogWindowBase
    {
        /// <summary>
        /// ルーム名入力欄
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.InputField inputField;

        /// <summary>
        /// 見出し表記用
        /// </summary>
        [SerializeField]
        private SyncText labelText;

        /// <summary>
        /// クエストトグル
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Toggle questToggle;

        /// <summary>
        /// チャットトグル
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Toggle chatToggle;

        /// <summary>
        /// 公開設定トグル
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Toggle publicToggle;
        
        /// <summary>
        /// Heading messages for the two modes; the confirm-button label ids are created inline in
        /// each initializer.
        /// </summary>
        private static readonly MessageId createLabelText = new MessageId("Msg_Chat_0240");
        
        private static readonly MessageId configLabelText = new MessageId("Msg_Chat_0250");

        private ChatModel model;
        private string recruitmentCategory;
        private string talkCategory;

        /// <summary>
        /// Category strings come from ChatController here, so this must precede InitializeSetting,
        /// which compares the group category with recruitmentCategory.
        /// </summary>
        public override void OnOpen()
        {
            base.OnOpen();
            recruitmentCategory = ChatController.groupCategoryRecruitment;
            talkCategory = ChatController.groupCategoryTalk;
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();
            return true;
        }
        
        /// <summary>
        /// グループ作成用の初期化を行う
        /// </summary>
        public void InitializeCreate(ChatModel model)
        {
            labelText.Sync(createLabelText);
            this.model = model;
            // Only the quest toggle is switched on; the chat and public toggles keep whatever
            // state the prefab gives them.
            questToggle.isOn = true;
            transform.Find("button_departure").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(SendCreateRequest);
            transform.Find("button_departure/label").GetComponent<SyncText>().Sync(new MessageId("Msg_Chat_0260"));
        }

        /// <summary>
        /// グループ設定用の初期化を行う
        /// </summary>
        public void InitializeSetting(ChatModel model)
        {
            labelText.Sync(configLabelText);
            this.model = model;
            inputField.text = model.CurrentInformation.Group.Name;
            // A group whose category equals the recruitment string shows as quest and any other
            // category as chat; public is the inverse of the group's Private flag.
            questToggle.isOn = model.CurrentInformation.Group.Category == recruitmentCategory;
            chatToggle.isOn = !questToggle.isOn;
            publicToggle.isOn = !model.CurrentInformation.Group.Private;
            var applyButton = transform.Find("button_departure").GetComponent<UnityEngine.UI.Button>();
            applyButton.onClick.AddListener(SendEditRequest);
            transform.Find("button_departure/label").GetComponent<SyncText>().Sync(new MessageId("Msg_Chat_0270"));

            // Compares the local player's id with the group leader id; non-leaders still see the
            // current values, but all inputs and the apply button are disabled.
            if (Models.Player.Player.Instance.PlayerID != model.CurrentInformation.Group.LeaderId)
            {
                // リーダーではないならこの設定画面を触らせない
                questToggle.interactable = false;
                chatToggle.interactable = false;
                publicToggle.interactable = false;
                applyButton.interactable = false;
                inputField.interactable = false;
            }
        }

        /// <summary>
        /// グループを作成するリクエスト
        /// </summary>
        private void SendCreateRequest()
        {
            // An empty name is ignored without closing the window, while a filtered word shows an
            // error dialog and keeps the window open for correction.
            if (string.IsNullOrEmpty(inputField.text))
            {
                return;
            }

            if (Locator.Instance.WordsFilter.Contains(inputField.text))
            {
                Controller.Instance.ShowTextErrorDialog(new MessageId("Msg_Chat_0280"));
                return;
            }

            // The category follows the quest toggle, otherwise talk, and Private is the inverse of
            // the public toggle.
            model.SendCreateGroup(
                new CreateChatGroupRequest
                {
                    Name = inputField.text,
                    Category = questToggle.isOn ? recruitmentCategory : talkCategory,
                    Private = !publicToggle.isOn
                });
            CloseWindow();
        }

        /// <summary>
        /// 編集リクエスト
        /// </summary>
        private void SendEditRequest()
        {
            // Unlike creation, the filter check runs first and an empty name is not rejected here;
            // it only skips the rename below.
            if (Locator.Instance.WordsFilter.Contains(inputField.text))
            {
                Controller.Instance.ShowTextErrorDialog(new MessageId("Msg_Chat_0280"));
                return;
            }
            
            // Each setting goes out as its own request and only when it differs from the model, so
            // saving without changes sends nothing and just closes.
            if (!string.IsNullOrEmpty(inputField.text) && model.CurrentInformation.Group.Name != inputField.text)
            {
                model.SendChangeNameRequest(new ChangeChatNameRequest
                {
                    ChatGroupId = model.CurrentInformation.Group.Id.Value,
                    Name = inputField.text
                });
            }

            // Evaluates as (category == recruitment) != questToggle.isOn; e.g. a talk group with
            // quest on gives false != true, so the category request is sent.
            if (model.CurrentInformation.Group.Category == recruitmentCategory != questToggle.isOn)
            {
                model.SendChangeGroupCategoryRequest(new ChangeChatGroupCategoryRequest
                {
                    ChatGroupId = model.CurrentInformation.Group.Id.Value,
                    Category = questToggle.isOn ? recruitmentCategory : talkCategory
                });
            }

            // Private equal to the public toggle means the shown value differs from the stored
            // one; e.g. Private true with public on sends Private false.
            if (model.CurrentInformation.Group.Private == publicToggle.isOn)
            {
                model.SendChangePrivateSettingRequest(new ChangeChatGroupPrivateSettingRequest
                {
                    ChatGroupId = model.CurrentInformation.Group.Id.Value,
                    Private = !publicToggle.isOn
                });
            }
            
            CloseWindow();
        }
    }
}
