/*
 * Binds the generic recycle layout to card list parameters and StrengtheningCardListItem rows,
 * adding nothing of its own.
 */
using Galvezo.Extension;
using Galvezo.Utility;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Galvezo.UI.Strengthening.SkillCard
{
    internal class StrengtheningCardListLayout : RecycleLayoutGroup<CardListParameter, StrengtheningCardListItem>
    {
    }
}
