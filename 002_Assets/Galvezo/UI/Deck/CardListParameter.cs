/*
 * Carries one skill card into the equipment card list, along with its selection slot number and
 * its equipped flag.
 */
namespace Galvezo.UI.Deck
{
    using Galvezo.Network.Rpc;

    /// <summary>
    /// <see cref="EquipmentCardList"/>に積み込む為のパラメーター
    /// </summary>
    internal class CardListParameter : ICardHolder
    {
        public SkillCard Card => this.card;

        public SkillCard card;

        public int equipNumbser;

        public bool equipped;
    }
}
