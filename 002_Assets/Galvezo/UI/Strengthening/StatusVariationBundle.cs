/*
 * Base for panels that show HP, AP, attack and defense rows together. InitializeInternal must run
 * first: it finds the StatusVariation rows on the children named HP, AP, Attack and Defense and
 * shows the base values alone. UpdateStatusInternal then shows before and after for all four rows,
 * with arrows shown even where a value has not changed.
 */
using Galvezo.Status;
using UnityEngine;

namespace Galvezo.UI.Strengthening
{
    /// <summary>
    /// ステータス表示
    /// </summary>
    public abstract class StatusVariationBundle : MonoBehaviour
    {
        protected StatusVariation hpVariation;
        protected StatusVariation apVariation;
        protected StatusVariation attackVariation;
        protected StatusVariation defenseVariation;

        /// <summary>
        /// 初期化
        /// </summary>
        protected void InitializeInternal(int hp, int ap, long atk, long def)
        {
            hpVariation = transform.Find("HP").GetComponent<StatusVariation>();
            hpVariation.Setup(hp, null);

            apVariation = transform.Find("AP").GetComponent<StatusVariation>();
            apVariation.Setup(ap, null);

            attackVariation = transform.Find("Attack").GetComponent<StatusVariation>();
            attackVariation.Setup(atk, null);

            defenseVariation = transform.Find("Defense").GetComponent<StatusVariation>();
            defenseVariation.Setup(def, null);
        }

        /// <summary>
        /// ステータスを更新
        /// </summary>
        protected void UpdateStatusInternal(CommonStatus before, CommonStatus after)
        {
            hpVariation.Setup(before.hp, after.hp);
            apVariation.Setup(before.ap, after.ap);
            attackVariation.Setup(before.atk, after.atk);
            defenseVariation.Setup(before.def, after.def);
        }
    }
}
