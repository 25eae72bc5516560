/*
 * A chat dialog listing the current members, with a headcount and a leader mark. OnOpen takes a
 * hidden template row from the scroll view. Set clears the content and makes one row per player,
 * so Set must follow OnOpen.
 */
using Galvezo.UI;
using Galvezo.Network.Rpc;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using SolteRex;

namespace Galvezo.Chat
{
    public class MemberList : ChatDialogWindowBase
    {
        [SerializeField]
        ScrollRect scrollView;
        [SerializeField]
        SyncText peopleNumer;

        private static readonly MessageId peopleNumberFormat = new MessageId("Msg_Chat_0490");

        MemberListItem itemPrefab;

        public override void OnOpen()
        {
            base.OnOpen();

            // Transform.Find without a path looks only at direct children of the scroll view, so
            // the template sits outside the content that Set clears.
            itemPrefab = scrollView.transform.Find("Item").GetComponent<MemberListItem>();
            itemPrefab.gameObject.SetActive(false);
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();
            return true;
        }

        public void Set(
            List<Player> players,
            int leaderId,
            Action<Player> onSelect)
        {
            // Fills the headcount label from the player count, with 20 as the second format
            // argument.
            this.peopleNumer.SyncFormat(peopleNumberFormat, players.Count, 20);

            foreach (Transform child in scrollView.content)
            {
                // Destroy is deferred to the end of the frame, so the old rows still exist while
                // the new ones are being added.
                Destroy(child.gameObject);
            }

            players.ForEach(x =>
            {
                var listItem = Instantiate(itemPrefab, scrollView.content);
                listItem.gameObject.SetActive(true);
                // Each row is marked as leader when its player Id matches leaderId.
                listItem.Set(x, leaderId == x.Id, onSelect);
            });
        }
    }
}
