/*
 * Shows another player's profile: name, account code with a copy button, time since last login,
 * team combat power, up to three deck characters, and the quest they are in. Setup sorts the team
 * slots by Order and treats the first slot as the leader. Combat power is computed asynchronously
 * and written to its label when the result arrives. When the player is in a known quest and the
 * Action scene is not loaded, the quest button joins that quest by logging out and loading its
 * action scene.
 */
using Galvezo;
using Galvezo.Network.Rpc;
using Galvezo.Status;
using Galvezo.UI;
using Galvezo.Utility;
using SolteRex;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;

namespace Galvezo.UI
{
    internal class OtherPlayerProfile : Window
    {
        [SerializeField] private IconImage characterIcon;
        [SerializeField] private Text nameLabel;
        [SerializeField] private SyncText idLabel;
        [SerializeField] private Button copyButton;
        [SerializeField] private SyncText lastLoginTimeLabel;
        [SerializeField] private SyncText totalCombatPowerLabel;
        [SerializeField] private IconImage[] deckCharacterIcons;
        [SerializeField] private RectTransform questRoot;
        [SerializeField] private IconImage questBanner;
        [SerializeField] private MultiSpriteImage difficultyImage;
        [SerializeField] private SyncText questName;
        [SerializeField] private Button leaveButton;

        private static readonly MessageId IdFormat = new MessageId("Msg_Common_8310");

        /// <summary>
        /// Account code used by the copy button; Setup sets it.
        /// </summary>
        private String acountCode;

        public override void OnOpen()
        {
            this.VerticalOpen(base.OnOpen);
            // The close button is found by path under this window, so the hierarchy must keep that
            // name.
            this.transform.Find("Contents/Button_Common@button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => this.CloseWindow());
            copyButton.onClick.AddListener(() =>
            {
                UniClipboard.SetText(acountCode);
            });
            
        }
 
        public override void OnClose()
        {
            this.PopupClose(base.OnClose);
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();
            return true;
        }

        public void Setup(PlayerDetail detail)
        {
            // Slots are sorted by Order. First below throws on a team with no slots, so at least
            // one slot is expected.
            Galvezo.Network.Rpc.ResponseTeamSlot[] teams = detail.Team.Slots.OrderBy(x => x.Order).ToArray();
            acountCode = detail.AccountCode;
            nameLabel.text = detail.Name;
            idLabel.SyncFormat(IdFormat, detail.AccountCode);

            var leaderCharacter = teams.First().CharacterData;
            characterIcon.Set(IconType.Character, new IconID( leaderCharacter.Icon));
            // The cast binds before the subtraction, so the frame uses the enum value one below
            // the server rarity, e.g. Rarity 3 gives (CharacterRarity)2.
            characterIcon.transform.Find("Rarity").GetComponent<IconImage>().SetCharacterFrame((CharacterRarity)leaderCharacter.Rarity-1);
            // AddTo ties the subscription to this GameObject, so it is disposed when the object is
            // destroyed.
            StatusCalculator.CalculateTeamTotalCombatPowerAsync(detail.Team).Subscribe(power =>
            {
                totalCombatPowerLabel.text = power.ToString();
            }).AddTo(gameObject);

            // デッキ情報
            for (int i = 0; i < 3; i++)
            {
                // Three deck icon slots are filled in Order, and slots beyond the team length are
                // hidden, e.g. a two-slot team hides icon 2. deckCharacterIcons needs at least
                // three entries.
                if (teams.Length > i)
                {
                    var ch = teams[i].CharacterData;
                    deckCharacterIcons[i].Set(IconType.Character, new IconID(ch.Icon));
                    deckCharacterIcons[i].transform.Find("Rarity").GetComponent<IconImage>().SetCharacterFrame((CharacterRarity)ch.Rarity - 1);
                }
                else
                {
                    deckCharacterIcons[i].gameObject.SetActive(false);
                }
            }
            

            // 最終ログイン
            var lastLogin = Utility.TimeCalculator.FromUnixTime(detail.LoginedAt);
            // Only the largest whole unit is shown, truncated: 26 hours gives TotalDays 1.08 and
            // shows 1 day, 90 minutes shows 1 hour, and 45 minutes shows 45 minutes. A login time
            // ahead of the synced clock gives a negative span, which falls through to the minutes
            // message.
            var lastLoginElapsed = (Utility.TimeSynchronizer.UtcNow) - lastLogin;
            if (lastLoginElapsed.TotalDays >= 1)
            {
                lastLoginTimeLabel.SyncFormat(new MessageId("Msg_Common_8340"), (int)lastLoginElapsed.TotalDays);
            }
            else if (lastLoginElapsed.TotalHours >= 1)
            {
                lastLoginTimeLabel.SyncFormat(new MessageId("Msg_Common_8350"), (int)lastLoginElapsed.TotalHours);
            }
            else
            {
                lastLoginTimeLabel.SyncFormat(new MessageId("Msg_Common_8360"), (int)lastLoginElapsed.TotalMinutes);
            }

            // 参戦中クエスト
            if (detail.JoiningStage == null)
            {
                // With no joined stage, the quest area is hidden and the join button is disabled;
                // the same happens below when the quest id has no master data.
                questRoot.gameObject.SetActive(false);
                leaveButton.interactable = false;
                return;
            }

            var questMaster = Utility.Singleton<Locator>.Instance.Quest.GetOrDefault(new QuestID(detail.JoiningStage.QuestId));
            if (questMaster == null)
            {
                questRoot.gameObject.SetActive(false);
                leaveButton.interactable = false;
                return;
            }

            if (questMaster.category == QuestCategory.Ultra)
            {
                // Ultra quests use the Ultra large thumbnail type for the same signboard image.
                questBanner.Set(IconType.ThumbnailLargeUltra, questMaster.invitationSignboardBaseImage);
            }
            else
            {
                questBanner.Set(IconType.ThumbnailLarge, questMaster.invitationSignboardBaseImage);
            }

            // Sprite 0 is used for Normal difficulty and sprite 1 for every other difficulty.
            difficultyImage.ChangeSprite(questMaster.difficulty == QuestDifficulty.Normal ? 0 : 1);
            questName.SyncName(questMaster.questId.Value);

            // 既にアクションパートでジョインしていたら途中参加は不可
            if (UnityEngine.SceneManagement.SceneManager.GetSceneByName("Action").isLoaded)
            {
                leaveButton.interactable = false;
                return;
            }

            // The listener captures the JoiningStage from this Setup call.
            leaveButton.onClick.AddListener(() =>
            {
                Accompanying(detail.JoiningStage);
            });
        }

        /// <summary>
        /// Removes the listeners first so a second tap does nothing. Then it logs out and loads the
        /// action scene for the joined quest and stage instance, with false as the last argument.
        /// </summary>
        private void Accompanying(JoiningStage joinStage)
        {
            leaveButton.onClick.RemoveAllListeners();
            SceneController.Logout(LogoutReason.Other);
            SceneController.LoadActionScene(new QuestID(joinStage.QuestId), joinStage.StageInstanceId, false);
        }
    }
}
