/*
 * Shows the current skill level, plus a triangle and a formatted message holding the chance when
 * the chance is above zero. At zero both are hidden, though the text is still formatted.
 */
using SolteRex;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Strengthening.SkillCard
{
    public class SkillLevelVariation : MonoBehaviour
    {
        static readonly MessageId skillLevelUpChanceTextFormat = new MessageId("Msg_Str_0380");

        [SerializeField]
        SyncText beforeText = default;

        [SerializeField]
        GameObject triangle = default;

        [SerializeField]
        SyncText risingText = default;

        public void Setup(int beforeLevel, int skillLevelUpChance)
        {
            beforeText.text = beforeLevel.ToString();
            risingText.SyncFormat(skillLevelUpChanceTextFormat, skillLevelUpChance);
            triangle.SetActive(skillLevelUpChance > 0);
            risingText.enabled = skillLevelUpChance > 0;
        }
    }
}
