/*
 * Shown only for characters that can still be limit broken, with the current level and the level
 * cap after the next break. The break index is clamped to the table maximum: index 5 with MaxLevel
 * 5 looks up 5, not 6.
 */
using UnityEngine;
using TMPro;
using Galvezo.Utility;
using Galvezo.Network.Rpc;

namespace Galvezo.UI.Strengthening.Character
{
    public class LimitBreakStatus : MonoBehaviour
    {
        [SerializeField]
        private SyncText levelText;

        const string levelTextFormat = "Lv.{0}/<#F6FF23FF><size=150%>{1}</size></color>";

        public void Initialize(Network.Rpc.Character selectedCharacter)
        {
            gameObject.SetActive(selectedCharacter.IsLimitBreak());
            int afterLimitBreakLevel = Mathf.Min(selectedCharacter.LimitBreakingLevel + 1, Singleton<Locator>.Instance.LimitLevel.MaxLevel);
            levelText.text = string.Format(levelTextFormat, selectedCharacter.Level, Singleton<Locator>.Instance.LimitLevel.GetLimitLevel(afterLimitBreakLevel));
        }
    }
}
