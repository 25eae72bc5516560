/*
 * Displays one reward of any type. Every Set overload ends in the five-argument Set, which writes
 * the count text, removes the previous icon and any pending skill load, then builds a child icon
 * under iconRoot for the reward type. Items and cards use ItemIcon, characters use CharacterIcon,
 * pieces use PieceIcon, and skill cards use SkillCardIcon once their setting has loaded. A long
 * tap on any child raises OnLongTap with the current type, ID and count.
 */
using Galvezo.Network.Rpc;
using Galvezo.Generic;
using Galvezo.UI;
using UnityEngine;
using UnityEngine.UI;
using SolteRex;
using UniRx;

namespace Galvezo.Icon
{
    /// <summary>
    /// リワードアイコン
    /// </summary>
    public class RewardIcon : MonoBehaviour
    {
        [SerializeField] private ItemIcon itemIconPrefab = null;
        [SerializeField] private CharacterIcon characterIconPrefab = null;
        [SerializeField] private PieceIcon pieceIconPrefab = null;
        [SerializeField] private SkillCardIcon cardIconPrefab = null;
        [SerializeField] private Transform iconRoot = null;
        [SerializeField] private SyncText numberText = null;
        private static readonly MessageId countFormat = new MessageId("Msg_Common_7040");
        /// <summary>
        /// The empty default handler lets child icons raise this event without a null check.
        /// </summary>
        public event System.Action<RewardType, RewardID, int> OnLongTap = (a, b, c) => {};
        private RewardID currentRewradId;
        private RewardType currentRewardType;
        private int currentNumber;
        private GameObject currentObject;
        /// <summary>
        /// Holds the pending skill card load so a later Set can cancel it before it adds a stale
        /// icon.
        /// </summary>
        private System.IDisposable settingLoadDisposeble;

        public void Set(Reward reward, string format, bool hideFrame = false)
        {
            var type = Deserializer.ToRewardType(reward.Type);
            Set(new RewardID(reward.Id), type, reward.Count, format, hideFrame);
        }

        public void Set(RewardSetting setting, bool hideFrame = false)
        {
            // Without a caller-given format, the count text uses the message text for countFormat.
            var format = Locator.Instance.Message.GetOrDefault(countFormat);
            Set(setting.id, setting.type, setting.number, format, hideFrame);
        }

        public void Set(Reward reward, bool hideFrame = false)
        {
            var format = Locator.Instance.Message.GetOrDefault(countFormat);
            var type = Deserializer.ToRewardType(reward.Type);
            Set(new RewardID(reward.Id), type, reward.Count, format, hideFrame);
        }

        public void Set(RewardSetting setting, string format, bool hideFrame = false)
        {
            Set(setting.id, setting.type, setting.number, format, hideFrame);
        }

        public void Set(RewardID id, RewardType type, int count, string format, bool hideFrame = false)
        {
            currentRewradId = id;
            currentRewardType = type;
            currentNumber = count;

            if (numberText != null)
            {
                // The count is the only argument, so a format containing {0} with count 5 shows 5
                // in that slot.
                numberText.text = string.Format(format, count);
            }
            // Removes the previous child icon so only one reward icon sits under iconRoot.
            if (currentObject != null)
            {
                Destroy(currentObject);
            }
            if (settingLoadDisposeble != null)
            {
                // Disposing cancels a skill load still in progress, so it cannot instantiate an
                // icon for the old reward.
                settingLoadDisposeble.Dispose();
                settingLoadDisposeble = null;
            }

            // Reward types not listed here produce no icon, only the count text.
            switch (type)
            {
                // 一般的なアイテムはItemIcon
                case SolteRex.RewardType.ActionPointItem:
                case SolteRex.RewardType.GachaMedal:
                case SolteRex.RewardType.Gold:
                case SolteRex.RewardType.SkillStone:
                case SolteRex.RewardType.Card:
                    {
                        var instanceItem = Instantiate(itemIconPrefab, iconRoot, false);
                        instanceItem.Set(id, type);
                        instanceItem.OnLongTap += () =>
                        {
                            // Reads the current fields at tap time; these match this icon because
                            // each Set destroys the previous one.
                            OnLongTap(currentRewardType, currentRewradId, currentNumber);
                        };
                        instanceItem.SetActiveFrame(!hideFrame);
                        this.currentObject = instanceItem.gameObject;
                        break;
                    }
                case SolteRex.RewardType.Character:
                    {
                        var master = Locator.Instance.Character.GetOrDefaultMaster(id.Value);
                        // An unknown character leaves no icon; the count text is already written.
                        if(master == null)
                        {
                            return;
                        }
                        var instance = Instantiate(characterIconPrefab, iconRoot, false);
                        // Level and limit break are passed as 0 and the level text is hidden, so
                        // only portrait, frame, stars and janken icon show.
                        instance.Set(master.id, master.iconId, 0, 0, master.rarity, master.jankenAttribute);
                        instance.SetActiveLevelText(false);
                        instance.onLongTap += _ =>
                        {
                            OnLongTap(currentRewardType, currentRewradId, currentNumber);
                        };
                        this.currentObject = instance.gameObject;
                        break;
                    }
                case SolteRex.RewardType.Piece:
                    {
                        var instanceItem = Instantiate(pieceIconPrefab, iconRoot, false);
                        instanceItem.Set(id.Value, count);
                        instanceItem.onLongTap += () =>
                        {
                            OnLongTap(currentRewardType, currentRewradId, currentNumber);
                        };
                        // The piece's own count text is hidden; numberText shows the count
                        // instead.
                        instanceItem.SetActiveCountText(false);
                        this.currentObject = instanceItem.gameObject;
                        break;
                    }
                case SolteRex.RewardType.Skill:
                    // Registers the skill card for loading and builds the icon only once the load
                    // emits, reading the card from the SkillCard holder.
                    this.settingLoadDisposeble = Locator.Instance.SettingLoader.RegisterSkillCard(id.Value).StartLoadAsync().Subscribe(_ =>
                    {
                        var card = Locator.Instance.SkillCard.GetOrDefault(new SkillCardId(id.Value));
                        // A card still missing after loading produces no icon.
                        if (card == null)
                        {
                            return;
                        }
                        var instance = Instantiate(cardIconPrefab, iconRoot, false);
                        instance.Set(card.id.Value, card.icon, card.rarity, null);
                        instance.SetActiveLevelText(false);
                        instance.onLongTap += __ =>
                        {
                            OnLongTap(currentRewardType, currentRewradId, currentNumber);
                        };
                        this.currentObject = instance.gameObject;
                    }).AddTo(gameObject);
                    break;
            }
        }

    }
}
