/*
 * A chat row for a quest recruitment post, showing speaker, quest name, signboard image,
 * difficulty and time, with a fixed height of 120.
 */
using Galvezo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Chat.Remark
{
    internal class RecruitQuestContent : MonoBehaviour, IRemarkContent
    {        
        [SerializeField]
        private Galvezo.UI.Button button = null;
        [SerializeField]
        private Text nameLabel = null;
        [SerializeField]
        private IconImage userImage = null;
        [SerializeField]
        private IconImage rarityFrame = null;
        [SerializeField]
        private SyncText questNameLabel= null;
        [SerializeField]
        private IconImage questImage = null;
        [SerializeField]
        private MultiSpriteImage difficultyImage = null;
        [SerializeField]
        private SyncText timeLabel = null;

        public float Height {
            get { return 120.0f; }
        }

        public Galvezo.UI.Button Button
        {
            get { return button; }
        }

        /// <summary>
        /// questSetting must be non-null; RemarkInformation creates this row only after a
        /// successful quest lookup.
        /// </summary>
        public void Setup(string speakerName, string masterId, QuestMasterSetting questSetting, string time)
        {
            if(nameLabel != null)
            {
                nameLabel.text = speakerName;
            }

            if(userImage != null)
            {
                var characterSetting = Locator.Instance.Character.GetOrDefaultMaster(masterId);
                if(characterSetting != null)
                {
                    userImage.Set(SolteRex.IconType.CharacterMaster, characterSetting.iconId);
                    rarityFrame.SetCharacterFrame(characterSetting.rarity);
                }
            }
            
            questNameLabel.text = Locator.Instance.Message.GetNameOrDefault(questSetting.questId.Value);

            // Only Battle quests use the BattleQuest icon type; every other category uses
            // StoryQuest with the same image field.
            if(questSetting.category == SolteRex.QuestCategory.Battle)
            {
                questImage.Set(SolteRex.IconType.BattleQuest, questSetting.invitationSignboardBaseImage);
            }
            else
            {
                questImage.Set(SolteRex.IconType.StoryQuest, questSetting.invitationSignboardBaseImage);
            }

            // Normal difficulty selects sprite 0; any other difficulty selects sprite 1.
            difficultyImage.ChangeSprite(questSetting.difficulty == SolteRex.QuestDifficulty.Normal ? 0 : 1);
            
            timeLabel.text = time;
        }

        public void Destroy()
        {
            button.onClick.RemoveAllListeners();
            GameObject.Destroy(gameObject);
        }
    }
}
