/*
 * Adds battle details to the base quest panel: the recommended combat power, a featured enemy icon
 * with its janken attribute, and up to two drop reward icons. Unreleased quests get placeholders
 * instead of real values. Awake hooks the drop area button to the base class's reward window.
 * FindObject resolves the child objects once, and Setup fills them for each quest after the base
 * class has drawn the title and iteration reward.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Galvezo.UI.QuestSelect
{
    /// <summary>
    /// ステージ選択画面の情報を表示するコンポーネント
    /// </summary>
    class QuestSelectBattleInformation : QuestSelectInformation
    {
        [SerializeField]
        SyncText recommendedCombatPowerLabel;
        [SerializeField]
        Transform enemyIconRoot;
        [SerializeField]
        Transform dropRewardRoot;
        [SerializeField]
        Sprite unknownEnemyIcon;

        IconImage enemyIcon;
        IconImage enemyJankenIcon;
        Icon.RewardIcon[] dropResardIcons;
        Button dropRewardButton;

        protected override void Awake()
        {
            base.Awake();
            // The button is found by hierarchy path, so renaming or moving "DropArea/ButtonArea"
            // makes Find return null and GetComponent throw here.
            dropRewardButton = transform.Find("DropArea/ButtonArea").GetComponent<Button>();
            dropRewardButton.onClick.AddListener(OpenRewardWindow);
        }

        protected override void FindObject()
        {
            base.FindObject();
            // enemyIcon also marks that the lookup has run, so repeated Setup calls skip the Find
            // work after base.FindObject has done its own guarded lookup.
            if (enemyIcon != null)
                return;
            enemyIcon = enemyIconRoot.Find("Common_window_2/EnemyIcon").GetComponent<IconImage>();
            enemyJankenIcon = enemyIconRoot.Find("AttributeIconSize/JankenIcon").GetComponent<IconImage>();
            // Range(1, 2) yields 1 and 2, giving the paths "Group/Item1" and "Group/Item2", so the
            // panel has exactly two drop slots.
            dropResardIcons = Enumerable.Range(1, 2).Select(x => dropRewardRoot.Find("Group/Item" + x).GetComponent<Icon.RewardIcon>()).ToArray();
        }

        public override void Setup(QuestSelectModel.QuestItem item)
        {
            base.Setup(item);
            if(item.release)
            {
                recommendedCombatPowerLabel.text = item.recommendedCombatPower.ToString();
            }
            else
            {
                // Unreleased quests hide their combat power behind a fixed placeholder.
                recommendedCombatPowerLabel.text = "???";
            }
            // The enemy section is shown only when the quest has a featured enemy icon id;
            // activeSelf on the next line reads back that choice.
            enemyIconRoot.gameObject.SetActive(!string.IsNullOrEmpty(item.featureEnemyIconId.Value));
            if(enemyIconRoot.gameObject.activeSelf)
            {
                if (item.release)
                {
                    enemyIcon.Set(global::SolteRex.IconType.QuestEnemy, item.featureEnemyIconId);
                    enemyJankenIcon.gameObject.SetActive(true);
                    enemyJankenIcon.SetJankenIcon(item.featureEnemyJanken);
                }
                else
                {
                    // For an unreleased quest the fixed unknown sprite replaces the enemy, and the
                    // attribute icon is hidden so it gives nothing away.
                    enemyIcon.sprite = unknownEnemyIcon;
                    enemyJankenIcon.gameObject.SetActive(false);
                }
            }
            dropRewardRoot.gameObject.SetActive(item.dropRewards.Any());
            if(dropRewardRoot.gameObject.activeSelf)
            {
                for (var i = 0; i < dropResardIcons.Length; i++)
                {
                    var icon = dropResardIcons[i];
                    // Each slot shows the reward at its own index if one exists. For example, one
                    // reward shows Item1 and hides Item2, and three rewards show only the first
                    // two.
                    if (item.dropRewards.Length > i)
                    {
                        icon.gameObject.SetActive(true);
                        icon.Set(item.dropRewards[i]);
                    }
                    else
                    {
                        icon.gameObject.SetActive(false);
                    }
                }
            }

            // Without drop rewards the button stays visible but cannot open the reward window.
            dropRewardButton.interactable = item.dropRewards.Any();
        }
    }
}
