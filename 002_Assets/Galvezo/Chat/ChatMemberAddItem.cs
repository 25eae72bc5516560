using System;
using UnityEngine;
using UnityEngine.UI;
using Galvezo.UI;
using SolteRex;


namespace Galvezo.Chat
{
    //追加メンバー候補1人分
    //親: ChatMemberAddList
    public class ChatMemberAddItem : MonoBehaviour
    {
        private static readonly MessageId idFormat = new MessageId("Msg_Chat_0090");

        [SerializeField]
        Text nameText;

        [SerializeField]
        SyncText idText;

        //選択チェック
        [SerializeField]
        UnityEngine.UI.Toggle selectToggle;

        public int Id { get; private set; }

        public bool Selected
        {
            get { return selectToggle.isOn; }
        }

        public void Set(int id, string name, bool selected, string accountCode, Action<int, string> onSelect)
        {
            Id = id;
            nameText.text = name;
            idText.SyncFormat(idFormat, accountCode);
            selectToggle.isOn = selected;
            selectToggle.onValueChanged.AddListener(isOn =>
            {
                if (isOn) onSelect(id, name);
            });
        }
    }
}
