/*
 * Holds one recycled row of the equipment card list: the layout positions it through
 * SetAnchoredPosition and refills it through UpdateParameter. The card icon is created lazily
 * under the IconRoot child, and its tap and long-tap are forwarded to the callbacks set by
 * RegisterEvent.
 */
namespace Galvezo.UI.Deck
{
    using SolteRex;

    using UnityEngine;

    using Galvezo.Icon;
    using Galvezo.Utility;

    /// <summary>
    /// <see cref="EquipmentCardList"/>に表示されるアイテム.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    internal class EquipmentCardListItem : MonoBehaviour, IRecycleLayoutElement<CardListParameter>
    {
        private SkillCardIcon Icon
        {
            get
            {
                if (this.cardIcon == null)
                {
                    var parent = this.transform.Find("IconRoot");
                    this.cardIcon = Instantiate(this.cardIconPrefab, parent, false);
                    // The lambdas read the fields when they fire, so callbacks registered after
                    // the icon exists still take effect.
                    this.cardIcon.onSelect += id => this.onSelect(id);
                    this.cardIcon.onLongTap += id => this.onLongTap(id);
                }

                return this.cardIcon;
            }
        }

        [SerializeField]
        private SkillCardIcon cardIconPrefab = null;

        [SerializeField]
        private GameObject equippedText = null;

        [SerializeField]
        private SyncText selectedNumber = null;

        [SerializeField]
        private GameObject selectedFrame = null;

        private RectTransform rect;

        private SkillCardIcon cardIcon;

        private System.Action<string> onSelect = _ => { };

        private System.Action<string> onLongTap = _ => { };

        private void Awake()
        {
            // Cached for SetAnchoredPosition, so Awake must run before the layout positions this
            // item.
            this.rect = this.GetComponent<RectTransform>();
        }

        public void RegisterEvent(System.Action<string> onSelect, System.Action<string> onLongTap)
        {
            this.onSelect = onSelect;
            this.onLongTap = onLongTap;
        }


        public void UpdateParameter(CardListParameter param)
        {
            // Looks up the master setting by the card's master id to get the icon and rarity; the
            // level comes from the owned card.
            var setting = Singleton<Locator>.Instance.SkillCard.GetOrDefault(new SkillCardId(param.Card.MasterSkillCardId));
            this.Icon.Set(param.card.Id, setting.icon, setting.rarity, param.card.CurrentLevel);
            this.equippedText.SetActive(param.equipped);
            // The frame appears only for a selected card; the number shown is one-based, so an
            // equipNumbser of 0 displays 1.
            this.selectedFrame.SetActive(param.equipNumbser >= 0);
            this.selectedNumber.text = (param.equipNumbser + 1).ToString();

        }

        public void SetAnchoredPosition(Vector2 pos)
        {
            this.rect.anchoredPosition = pos;
        }
    }
}
