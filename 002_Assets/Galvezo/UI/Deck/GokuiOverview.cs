/*
 * Computes gokui point totals for a character and its equipped card masters, gives breakdown i the
 * i-th gokui in that result's order, and blanks any breakdown left over.
 */
namespace Galvezo.UI.Deck
{
    using System.Linq;

    using UnityEngine;
    using UnityEngine.UI;

    using SolteRex;

    using Galvezo.Network.Rpc;
    using Galvezo.Status;
    using Galvezo.Utility;

    internal class GokuiOverview : MonoBehaviour
    {
        [SerializeField]
        private GokuiBreakdown[] breakdowns = null;

        public void UpdateValue(CharacterMasterSetting character, SkillCardSetting[] cards)
        {
            var total = GokuiCalculator.CalculatePoint(character, cards);
            for (int i = 0; i < this.breakdowns.Length; i++)
            {
                // For example, four breakdowns and two gokui fill breakdowns 0 and 1 and call
                // SetNone on 2 and 3.
                if (total.Count > i)
                {
                    this.breakdowns[i].gameObject.SetActive(true);
                    this.breakdowns[i].UpdateValue(total.ElementAt(i).Key, character, cards);
                }
                else
                {
                    this.breakdowns[i].SetNone();
                }
            }
        }
    }
}
