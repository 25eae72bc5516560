namespace Galvezo.UI.Deck
{
    using UnityEngine;
    
    /// <summary>
    /// <see cref="EquipmentCardListItem"/>を管理するレイアウト.
    /// </summary>
    internal class EquipmentCardListLayout : RecycleLayoutGroup<CardListParameter, EquipmentCardListItem>
    {
        
    }
}
