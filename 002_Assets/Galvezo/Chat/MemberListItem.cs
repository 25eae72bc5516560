/*
 * One member row showing a player's name, formatted account code and leader badge; a click hands
 * that player to the callback.
 */
using Galvezo.Network.Rpc;
using Galvezo.UI;
using UnityEngine;
using UnityEngine.UI;
using System;
using SolteRex;

namespace Galvezo.Chat
{
    public class MemberListItem : MonoBehaviour
    {
        private static readonly MessageId idFormat = new MessageId("Msg_Chat_0090");

        [SerializeField]
        Text nameText;

        [SerializeField]
        SyncText idText;

        [SerializeField]
        MultiSpriteImage leaderBase = null;

        public void Set(Player player, bool leader, Action<Player> onSelect)
        {
            this.nameText.text = player.Name;
            this.idText.SyncFormat(idFormat, player.AccountCode);
            leaderBase.gameObject.SetActive(leader);
            leaderBase.ChangeSprite(0);
            // Each call adds another listener. MemberList calls Set once on each fresh instance,
            // so each click fires once.
            GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                onSelect(player);
            });
        }
    }
}
